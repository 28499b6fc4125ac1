/*
 * Holds one status: its serialized settings, a current value and timers. It adds helpers that turn
 * the value into a 0–1 fraction, a gradient color and an alert threshold. Maximum and Regenerate
 * write straight into the Settings object, so any other holder of that same instance sees the
 * change.
 */
using Survival.Scales.Interfaces;
namespace Survival.Scales.Statuses
{
    using System;
    using UnityEngine;
    using Zenject;

    [Serializable]
    public class Status : IStatus
    {
        [Serializable]
        public class Settings
        {
            public string Uid;
            public bool Limit;
            public int Maximum;
            public int Start;
            public int Decreasing;
            public float Delay;
            public float PeriodAdv;
            public int Damage;
            public float DelayDamage;
            public int RegenerateValue;
            public float RegeneratePeriod;
            public Gradient Gradient;
            public int[] Alerts;
        }

        private readonly Settings _data;
        /// <summary>
        /// Zenject fills this field by injection after construction, not through the constructor.
        /// </summary>
        [Inject] private readonly ICharacteristicManager _characteristicsManager;
        private float _nextTimeDamage;

        public Status(Settings data)
        {
            _data = data;
        }

        public string Uid => _data.Uid;

        /// <summary>
        /// Only SetValue changes the value, and it is not clamped to Maximum here.
        /// </summary>
        public int Value { get; private set; }

        public float TimerAdv { get; set; }
        public float Timer { get; set; }
        public float Period => _data.PeriodAdv;
        public int Start => _data.Start;

        public int Maximum
        {
            get => _data.Maximum;
            set => _data.Maximum = value;
        }

        public int Regenerate
        {
            get => _data.RegenerateValue;
            set => _data.RegenerateValue = value;
        }

        public int CurrentAlertStep { get; set; }

        public void SetValue(int value)
        {
            Value = value;
        }

        /// <summary>
        /// Float division: a Value of 30 with a Maximum of 120 gives 0.25. A Maximum of 0 gives
        /// infinity or NaN.
        /// </summary>
        public float Normalized()
        {
            return (float)Value / Maximum;
        }

        public Color CurrentColor()
        {
            return _data.Gradient.Evaluate(Normalized());
        }

        /// <summary>
        /// Alerts hold percentages, so an entry of 25 gives 0.25. CurrentAlertStep must be a valid
        /// index into Alerts.
        /// </summary>
        public float CurrentAlertNormilized()
        {
            return _data.Alerts[CurrentAlertStep] / 100f;
        }
    }
}
