/*
 * Keeps the list of effect uids currently shown and forwards each change to the
 * EffectPanelManager. Uids that share the text before the first dot count as one slot. Create
 * swaps a tracked uid that has the same head and asks the panel to change that entry, or else adds
 * a new one. Remove reaches the panel only when the exact uid was tracked.
 */
using Survival.Scales.DataBase;
namespace Survival.Scales
{
    using System;
    using System.Collections.Generic;
    using UnityEngine.UI;

    public class EffectViewManager
    {
        private readonly EffectPanelManager _effectPanelManager;
        private Image _background;
        private List<string> _effects = new List<string>();

        public EffectViewManager(EffectPanelManager effectPanelManager)
        {
            _effectPanelManager = effectPanelManager;
        }

        public void Create(EffectData effect)
        {
            var view = effect.View;
            var uid = effect.Uid;
            // Example: "cold.2" has the head "cold", so it replaces a tracked "cold.1" in place.
            var head = uid.Split('.')[0];
            var s = _effects.Find((e) => e.Split('.')[0] == head);
            if (s != null)
            {
                _effects.Remove(s);
                _effects.Add(uid);
                _effectPanelManager.ChangeEffect(uid, view, effect.HintKey);
                return;
            }

            _effects.Add(uid);
            _effectPanelManager.AddEffect(uid, view, effect.HintKey);
        }

        public void Remove(string uid)
        {
            if (_effects.Remove(uid))
            {
                _effectPanelManager.RemoveEffect(uid);
            }
        }
    }
}
