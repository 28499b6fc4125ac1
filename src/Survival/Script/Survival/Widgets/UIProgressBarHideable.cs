/*
 * Fills a bar from a value, ignoring changes under 0.001. It fades the container out when the
 * value drops to about zero and back in when the value rises from zero.
 */
using System;
using DG.Tweening;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIProgressBarHideable : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _container;
        [SerializeField] private Image _bar;
        
        private float _value;

        private void Start()
        {
            _container.alpha = 0;
        }

        public void Set(float value)
        {
            if (Math.Abs(value - _value) < 0.001f)
            {
                return;
            }

            // Going from 0.5 to 0 fades out over 0.2 s, and going from 0 to 0.3 fades in over 0.35
            // s. Going from 0.3 to 0.6 only changes the fill.
            if (Math.Abs(value) < 0.001f)
            {
                _container.DOKill();
                _container.DoAlpha(0, 0.2f);
            } 
            else if (Math.Abs(_value) < 0.001f)
            {
                _container.DoAlpha(1, 0.35f);
            }

            _value = value;
            _bar.fillAmount = value;
        }
    }
}
