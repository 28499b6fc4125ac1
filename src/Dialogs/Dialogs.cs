/*
 * Scriptable asset that stores dialog characters and dialogs. Code looks up characters by uid and
 * dialogs by list position or by trigger event name.
 */
using System.Collections.Generic;
using System.Linq;
using Dialogs.Models;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Dialogs
{
    [CreateAssetMenu(menuName = "Survival/Dialogs", fileName = "Dialogs")]
    public class Dialogs : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_characters")]
        [SerializeField]
        private List<Character> _characters;
        
        [FormerlySerializedAs("_dialogs")]
        [SerializeField]
        private List<Dialog> _dialogs;
        
        public override void Clear()
        {
            _characters.Clear();
            _dialogs.Clear();
        }

        public Character GetCharacter(string uid)
        {
            // Returns null when no character has the uid. If several share a uid, the first one in
            // the list wins.
            return _characters.FirstOrDefault(x => x.Uid == uid);
        }

        public Dialog GetDialog(int index)
        {
            // An index outside the list throws ArgumentOutOfRangeException.
            return _dialogs[index];
        }

        public Dialog GetDialog(string @event)
        {
            // Returns null when no dialog uses this event. StartDialogManager relies on that null
            // to ignore unrelated keys.
            return _dialogs.FirstOrDefault(x => x.Event == @event);
        }
    }
}
