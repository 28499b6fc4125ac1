/*
 * Serializable dialog. Uid prefixes statistics and localization keys, Event is the trigger key,
 * Type chooses the phone or panel start, and Phrases hold the ordered lines.
 */
using System;
using System.Collections.Generic;
using Dialogs.Enums;
using UnityEngine;

namespace Dialogs.Models
{
    [Serializable]
    public class Dialog
    {
        [HideInInspector]
        public string Uid;
        public string Event;
        public DialogType Type;
        public List<Phrase> Phrases;
    }
}
