using ModestTree;
using Survival.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Scales.DataBase
{
    [CreateAssetMenu(menuName = "Survival/EffectsData", fileName = "EffectsData")]
    public class EffectsData : DownloadableScriptableObject
    {
        /// <summary>
        /// Suffixes appended to a state name, e.g. "Hunger.norm" + ON gives "Hunger.norm.on".
        /// </summary>
        public const string ON = ".on";
        public const string OFF = ".off";

        [SerializeField]
        private List<EffectData> _effects;

        /// <summary>
        /// Looks up by the ".on" form, so "Hunger.norm.on" finds the effect "Hunger.norm". Returns
        /// null when nothing matches.
        /// </summary>
        public EffectData GetOnStart(string uid)
        {
            // получить эффект с таким uid
            EffectData data = _effects.Find(e => (e.Uid + ON) == uid);
            return data;
        }

        /// <summary>
        /// One view per action. An unknown uid or an effect without actions gives an empty list,
        /// never null.
        /// </summary>
        public List<WindowView> GetWindowView(string uid)
        {
            var resultViews = new List<WindowView>();

            // получить эффект с таким uid
            EffectData effect = _effects.Find(e => e.Uid == uid);

            if (effect == null ||
                effect.Actions == null)
            {
                return resultViews;
            }

            foreach(var action in effect.Actions)
            {
                // Limit actions shift a bound by Goal, so Goal is what gets shown. The text is
                // always unsigned, so -5 shows as "5".
                var value = action.Type != EffectType.maxLimit &&
                            action.Type != EffectType.minLimit ? action.Value : action.Goal; 

                WindowView data = new WindowView
                {
                    Localization = action.Localization,
                    Icon = action.Icon,
                    Value = Math.Abs(value).ToString()
                };
                resultViews.Add(data);
            }            
            return resultViews;
        }
    }

    public class WindowView
    {
        public string Localization;
        public string Icon;
        public string Value;
    }

    [Serializable]
    public class EffectData
    {
        public string Uid;
        public EffectViewData View;
        public List<EffectActionData> Actions;
        public List<EndEffect> Endings;
        public bool IsSaveNeed;
        public bool IsParallel;
        public string HintKey;
    }

    [Serializable]
    public class EffectViewData
    {
        public ViewData Background;
        public ViewData Icon;

        /// <summary>
        /// True only when both images are empty. Icon and Background must not be null.
        /// </summary>
        public bool IsNull()
        {
            return Icon.Image.IsEmpty() && Background.Image.IsEmpty();
        }
    }

    [Serializable]
    public class ViewData
    {
        public string Image;
        public float Fill;
    }

    [Serializable]
    public class EffectActionData
    {
        public string Characteristic;
        public EffectType Type;
        public int Goal;
        public int Value;
        public int RepeatTime;
        public bool IsInvertOnEnd;
        public string Localization;
        public string Icon;

        /// <summary>
        /// Copies from other into this instance, so later edits to the copy leave the asset data
        /// unchanged.
        /// </summary>
        public void Clone(EffectActionData other)
        {
            Characteristic = other.Characteristic;
            Type = other.Type;
            Goal = other.Goal;
            Value = other.Value;
            RepeatTime = other.RepeatTime;
            IsInvertOnEnd = other.IsInvertOnEnd;
            Localization = other.Localization;
            Icon = other.Icon;
        }
    }

    [Serializable]
    public class EndEffect
    {
        /// <summary>
        /// Effect and EffectLimit act only on EndType.signal; other kinds are logged and skipped.
        /// </summary>
        public EndType End;
        public string EndValue;
        public string EndSignal;
    }
}
