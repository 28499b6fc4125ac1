/*
 * Serializable speaker record. Uid is used for lookup, Name forms the localization key, and
 * Portrait and Icon are sprite names for the panel and the phone screen.
 */
using System;
using UnityEngine;

namespace Dialogs.Models
{
    [Serializable]
    public class Character
    {
        public string Uid;
        public string Name;
        public string Portrait;
        public string Icon;
    }
}
