using DG.Tweening;
using Survival.Models;
using Survival.Scales.DataBase;
using Survival.Scales.Effects;
using Survival.Scales.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Scales
{
    /// <summary>
    /// Turns effect data into running effects, one per action, all sharing the effect uid as
    /// UidHead.
    /// </summary>
    public class EffectFabric
    {
        private readonly EffectViewManager _effectViewManager;

        private readonly List<IEffect> _effects = new List<IEffect>();

        public EffectFabric(EffectViewManager effectViewManager)
        {
            _effectViewManager = effectViewManager;
        }

        public void Create(EffectData effect, Action<string, ChangesData> change)
        {
            List<EffectActionData> actions = effect.Actions;
            // No actions means no effect and no view.
            if (actions.Count == 0)
            {
                return;
            }

            string uidHead = effect.Uid;

            foreach (var action in actions)
            {
                var effectAction = new EffectActionData();
                // Works on a copy, so the premium adjustment does not alter the asset.
                effectAction.Clone(action);

                if (SubscriptionManager.IsPremium)
                {
                    // For premium, only the Thirst and Hunger norm effects tick slower: a repeat
                    // time of 10 becomes 13.
                    if (uidHead == "Thirst.norm" && action.Characteristic == "Thirst" ||
                        uidHead == "Hunger.norm" && action.Characteristic == "Hunger")
                    {
                        effectAction.RepeatTime = Mathf.RoundToInt(effectAction.RepeatTime * 1.3f);
                    }
                }

                IEffect c;
                // Limit actions get EffectLimit, which can apply its shift once and undo it on
                // end.
                if (action.Type == EffectType.maxLimit ||
                    action.Type == EffectType.minLimit)
                {
                    c = new EffectLimit(uidHead, effectAction, effect.Endings, change, Remove);
                }
                else
                {
                    c = new Effect(uidHead, effectAction, effect.Endings, change, Remove);
                }
                _effects.Add(c);
            }
            CreateViews(effect);
        }

        public void DeactivateEffect(string signal)
        {
            // Collected first because Remove edits _effects, and a list cannot change while it is
            // iterated.
            var effects = _effects.FindAll(e => e.CheckToEnd(signal));
            if (effects.Count == 0)
            {
                return;
            }

            foreach (var e in effects)
            {
                Remove(e);
            }
        }

        /// <summary>
        /// Deactivate may apply an inverse change before the effect leaves the list.
        /// </summary>
        private void Remove(IEffect effect)
        {
            RemoveView(effect);
            effect.Deactivate();
            _effects.Remove(effect);
        }

        private void RemoveView(IEffect effect)
        {
            // The view is keyed by UidHead, so removing any one action removes the view shared by
            // all actions of that effect.
            _effectViewManager.Remove(effect.UidHead);
        }

        private void CreateViews(EffectData effectData)
        {
            if (effectData.View.IsNull())
            {
                return;
            }
            _effectViewManager.Create(effectData);
        }

        public void ClearAll()
        {
            int n = _effects.Count;
            // Walks backwards because Remove shrinks the list.
            for (int i = n; i > 0; i--)
            {
                IEffect e = _effects[i-1];
                Remove(e);
            }
        }
    }
}
