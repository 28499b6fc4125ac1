using Survival.Scales;
using Survival.Scales.DataBase;
using System;
using UnityEngine;

namespace Survival.Scales.Characteristics
{
    /// <summary>
    /// Value on a bounded scale. Tracks which named interval holds it and reports entering and
    /// leaving as "&lt;Name&gt;.&lt;state&gt;.on" or ".off".
    /// </summary>
    [Serializable]
    public class CharacteristicScale : Interval, Interfaces.ICharacteristic
    {
        private int _value = 0;
        private bool _loop;

        private readonly Interval[] _states;
        private readonly Action<string> _onChangeState;

        public CharacteristicScale(CharacteristicData data, Action<string> onChangeState) : base(data.Uid, data.CommonRange.Min, data.CommonRange.Max)
        {
            // Only "Time" wraps around; every other characteristic is clamped.
            _loop = data.Uid == "Time";
            // Assigned before Value, so the initial state already reports ".on".
            _onChangeState = onChangeState;

            var states = data.Intervals;
            if (states == null)
            {
                _states = new Interval[0];
                // Value is set last because its setter scans _states, which must exist first.
                Value = data.Value;
                return;
            }

            int lenght = states.Count;

            _states = new Interval[lenght];

            for (int i = 0; i < lenght; i++)
            {
                RangeName state = states[i];
                var interval = new Interval(state.Name, state.Min, state.Max);
                _states[i] = interval;
            }
            Value = data.Value;
        }

        public int Value
        {
            get { return _value; }

            private set
            {
                _value = value;
                RefreshCurrentState();
            }
        }

        public Interval CurrentState { get; private set; }

        public void Initialize(int value)
        {
            Value = value;
        }

        private void IncValue(int increment)
        {
            IncValue(increment, Min, Max);
        }

        private void IncValue(int increment, int min, int max)
        {
            int add = Value + increment;
            var leftBorder = Math.Max(min, Min);
            var rightBorder = Math.Min(max, Max);

            // Wraps before clamping, e.g. with Min 0 and Max 24: 23 + 3 = 26, and 26 % 24 + 0 = 2.
            if (_loop)
            {
                add = add % Max + Min;
            }

            Value = Mathf.Clamp(add, leftBorder, rightBorder);
        }

        /// <summary>
        /// Bounds never cross: Max stays at or above Min, and Min at or below Max. Value is not
        /// re-clamped here.
        /// </summary>
        private void IncMax(int increment)
        {
            var add = Max + increment;
            Max = Mathf.Clamp(add, Min, int.MaxValue);
        }

        private void IncMin(int increment)
        {
            var add = Min + increment;
            Min = Mathf.Clamp(add, int.MinValue, Max);
        }

        public void Change(ChangesData data)
        {
            var type = data.Type;
            int goal = data.Goal;
            int inc = data.Value;

            switch (type)
            {
                case EffectType.to:
                    // Steps toward goal without passing it: value 10, goal 4, inc 3 gives 7; from
                    // 5, the next step stops at 4.
                    int sign = Math.Sign(goal - Value);
                    int max = Math.Max(goal, Value);
                    int min = Math.Min(goal, Value);
                    IncValue(sign * inc, min, max);
                    break;

                case EffectType.down:
                    // Only lowers, never below goal. A value already at or under goal is left
                    // alone.
                    if (Value <= goal)
                    {
                        return;
                    }
                    IncValue(-inc, goal, Max);
                    break;

                case EffectType.up:
                    if (Value >= goal)
                    {
                        return;
                    }
                    IncValue(inc, Min, goal);
                    break;

                // Limits shift the bound by Goal, not by Value.
                case EffectType.minLimit:
                    IncMin(goal);
                    break;

                case EffectType.maxLimit:
                    IncMax(goal);
                    break;

                case EffectType.increment:
                    IncValue(inc);
                    break;

                default:
                    break;
            }
        }

        private bool InRange(int value, int a, int b)
        {
            int min = Math.Min(a, b);
            int max = Math.Max(a, b);

            bool match = min <= value && value <= max;
            return match;
        }

        private void RefreshCurrentState()
        {
            var prev = CurrentState;

            // The first matching state wins, so the order of Intervals decides overlaps.
            foreach (var state in _states)
            {
                if (_loop)
                {
                    // Min above Max marks a wrapping state: on a 0..24 scale, state 20..4 matches
                    // both 22 and 2.
                    if (state.Min > state.Max)
                    {
                        if (!InRange(Value, Min, state.Max) &&
                            !InRange(Value, state.Min, Max))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (state.Min > _value ||
                            _value > state.Max)
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    if (state.Min > _value ||
                        _value > state.Max)
                    {
                        continue;
                    }
                }

                CurrentState = state;

                // Staying in the same state sends nothing.
                if (prev == state)
                {
                    return;
                }
                // The new state's ".on" goes out before the old state's ".off".
                SendChangeState(CurrentState, ".on");
                SendChangeState(prev, ".off");
                return;
            }

            // Outside every state, only the old ".off" is sent.
            CurrentState = null;

            SendChangeState(prev, ".off");
        }

        private void SendChangeState(Interfaces.IMinMax state, string ending)
        {
            if (state == null)
            {
                return;
            }
            string newState = string.Format("{0}.{1}", Name, state.Name);
            _onChangeState(newState + ending);
        }
    }
}
