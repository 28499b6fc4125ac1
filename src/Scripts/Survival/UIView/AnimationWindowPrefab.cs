/*
 * Base for windows that play animator triggers when shown and hidden. Show activates the object,
 * fires the Show trigger and calls its callback at once. Hide stores its callback, fires the Hide
 * trigger and starts a coroutine that waits for the length of the matching clip. The coroutine
 * then calls OnEndHide, which clears the base close handler and invokes the stored callback.
 * Without an animator, the hide callback runs immediately.
 */
using System;
using System.Collections;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Survival.Views.UIView
{
    public abstract class AnimationWindowPrefab : AbstractWindowPrefab
    {
        [SerializeField] private Animator _windowAnimator;
        private Action _onComplete;
        private float _endHideTime;

        protected AnimationWindowPrefab()
        {
        }

        public override void Show(Action listen)
        {
            // Exceptions are logged and then rethrown, so callers still see the failure. Hide
            // handles exceptions the same way.
            try
            {
                if (gameObject != null)
                {
                    gameObject.SetActive(true);
                }

                if (_windowAnimator != null)
                {
                    _windowAnimator.SetTrigger("Show");
                }

                listen?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                throw;
            }
        }

        public override void Hide(Action onComplete)
        {
            try
            {
                // The callback is kept in a field because the hide finishes on a later frame in
                // the coroutine. A later Hide call overwrites it.
                _onComplete = onComplete;
                if (_windowAnimator != null)
                {
                    _endHideTime = GetTime("Hide");
                    _windowAnimator.SetTrigger("Hide");
                    StartCoroutine(OnWaitAnimationEndHide());
                }
                else
                {
                    OnEndHide();
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the length in seconds of the first clip whose name contains the given word,
        /// ignoring case, so a clip named "WindowHide" matches "Hide". If no clip matches, it falls
        /// back to 1 second.
        /// </summary>
        private float GetTime(string animation)
        {
            var clips = _windowAnimator.runtimeAnimatorController.animationClips;
            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i].name.ToLower().Contains(animation.ToLower()))
                    return clips[i].length;
            }

            return 1f;
        }

        private IEnumerator OnWaitAnimationEndHide()
        {
            // WaitForSeconds counts scaled time, so this wait does not finish while Time.timeScale
            // is 0.
            yield return new WaitForSeconds(_endHideTime);
            OnEndHide();
        }

        private void OnEndHide()
        {
            _onCloseThisWindow = null;
            _onComplete?.Invoke();
        }
    }
}
