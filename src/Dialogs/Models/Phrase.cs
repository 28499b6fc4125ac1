/*
 * One line of a dialog. Uid forms its localization key, and CharacterUid "Player" marks the
 * player's own lines.
 */
using System;
using UnityEngine;

namespace Dialogs.Models
{
    [Serializable]
    public class Phrase
    {
        [HideInInspector]
        public string Uid;
        public string CharacterUid;
        public string Text;
    }
}
