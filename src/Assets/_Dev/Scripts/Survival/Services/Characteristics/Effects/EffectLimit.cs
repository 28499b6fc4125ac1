using DG.Tweening;
using ModestTree;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Scales.Effects
{
    /// <summary>
    /// Shifts a characteristic's Min or Max by Goal. With IsInvertOnEnd it does so once and undoes
    /// the shift on end.
    /// </summary>
    public class EffectLimit : IEffect
    {
        private static readonly bool _ignoreUnityTimeScale = false;

        private List<string> _signalsToEnd;
        private string _uid;
        private int _loopTime;

        private Tween _tween;

        private readonly Action<string, ChangesData> _onEffect;
        private readonly Action<IEffect> _doRemove;

        private readonly string _caracteristicUid;
        private ChangesData _changesData;
        private bool _isInvertOnEnd;
        private bool _isKilled = false;

        public string UidHead { get; private set; }

        public EffectLimit(string head, EffectActionData data, List<EndEffect> endings, Action<string, ChangesData> change, Action<IEffect> remove)
        {
            UidHead = head;
            _caracteristicUid = data.Characteristic;

            var path = UidHead.Split('.');
            _changesData = new ChangesData(data.Type, data.Goal, data.Value, path[0]);

            _uid = string.Format("{0}.{1}", UidHead, _caracteristicUid);

            _onEffect = change;
            _doRemove = remove;
            InitEnding(endings);

            _loopTime = data.RepeatTime;
            _isInvertOnEnd = data.IsInvertOnEnd;


            // Invert mode applies the limit immediately and starts no tween, so the shift lasts
            // exactly as long as the effect.
            if (_isInvertOnEnd)
            {
                ActInvert();
            }
            else
            {
                _tween = DOVirtual.DelayedCall(_loopTime, StartLoop, _ignoreUnityTimeScale);
            }
        }

        private void ActInvert()
        {
            _onEffect.Invoke(_caracteristicUid, _changesData);
        }

        private void StartLoop()
        {
            Act();
        }

        private void Act()
        {
            if (_isKilled)
            {
                return;
            }

            _onEffect.Invoke(_caracteristicUid, _changesData);

            // With RepeatTime 0, a non-invert limit applies once and removes itself.
            if (_loopTime == 0)
            {
                _doRemove(this);
                return;
            }

            // Each repeat moves the bound again, e.g. Goal 5 every 10 seconds raises Max by 5 each
            // time.
            _tween = DOVirtual.DelayedCall(_loopTime, Act, _ignoreUnityTimeScale);
        }

        private void InitEnding(List<EndEffect> endings)
        {
            _signalsToEnd = new List<string>();

            // Without endings, the effect stops on "<head>.off"; an empty EndValue below means the
            // same.
            if (endings.Count == 0)
            {
                _signalsToEnd.Add(UidHead + ".off");
            }

            foreach (var e in endings)
            {
                if (e.End != EndType.signal)
                {
                    Debug.LogErrorFormat("[{0}] нужно реализовать варианты окончания эффекта, кроме сигнала!\n", GetType());
                    continue;
                }

                string signal;
                if (e.EndValue.IsEmpty())
                {
                    signal = UidHead + ".off";
                }
                else
                {
                    signal = e.EndValue;
                }

                _signalsToEnd.Add(signal);
            }
        }

        public bool CheckToEnd(string signal)
        {
            return _signalsToEnd.Contains(signal);
        }

        public void Deactivate()
        {
            if (_isInvertOnEnd)
            {
                // Only Goal is negated because limits read Goal alone: a maxLimit of +20 is undone
                // by -20.
                _changesData.Goal = -_changesData.Goal;
                _onEffect.Invoke(_caracteristicUid, _changesData);
            }
            _isKilled = true;
            // Kill(false) does not complete the tween, so no pending Act runs.
            _tween.Kill(false);
        }
    }
}
