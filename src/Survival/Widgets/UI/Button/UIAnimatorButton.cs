/*
 * Show activates the object before it triggers Show, so that the animator can receive the trigger,
 * and triggers Hide before it deactivates the object. onComplete runs right away, without waiting
 * for either animation.
 */
using System;
using UnityEngine;

namespace Survival.Widgets.UI.Button
{
    // A button that comes and goes with its animator's Show and Hide.
    public class UIAnimatorButton : UISimpleButton
    {
        [SerializeField] private Animator _animator;

        public void Show(bool show, Action onComplete = null)
        {
            if (show)
            {
                gameObject.SetActive(true);
                Play("Show");
            }
            else
            {
                Play("Hide");
                gameObject.SetActive(false);
            }

            onComplete?.Invoke();
        }

        private void Play(string trigger)
        {
            // Triggers are skipped when there is no animator or the object is inactive in the
            // hierarchy.
            if (_animator != null && gameObject.activeInHierarchy)
            {
                _animator.SetTrigger(trigger);
            }
        }
    }
}
