/*
 * Plays a level-up animation showing the new level number, but defers it while a SplashView is
 * animating or more than one window is open. Show either plays at once or sets _pauseShow and
 * _isWaiting and activates the object. Update clears _pauseShow once the blocking conditions end,
 * and on the next frame it plays the deferred animation. While the LevelUpShow clip runs with more
 * than one window open, Update moves the object to the first sibling so the windows draw over it.
 */
using System;
using Acme.Gui;
using Acme.Gui.Controllers;
using Survival.Signals;
using Survival.Views.PrimitiveView;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Other
{
    [RequireComponent(typeof(Animator))]
    public class LevelUp : MonoBehaviour
    {
        [SerializeField] private Text _levelText;

        private Animator _animator;

        private bool _pauseShow;
        private bool _isWaiting;
        private int _level;
        private SplashView _splashView;
        [Inject] private WindowsController _windows;
        [Inject] private TextMessageSignals _textMessageSignals;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void Show(int level)
        {
            _level = level;

            _splashView = FindObjectOfType<SplashView>();
            // && binds tighter than ||, so this reads as (a splash exists and is animating) or
            // (more than one window is open).
            if (_splashView != null && _splashView.IsAnimate() || _windows.OpenWindows() > 1)
            {
                _pauseShow = true;
                _isWaiting = true;
                gameObject.SetActive(true);
            }
            else
            {
                ShowAnimation();
            }
        }

        private void ShowAnimation()
        {
            _levelText.text = _level.ToString();

            // Last sibling draws on top of the other UI under the same parent.
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
            _animator.SetTrigger("Show");
        }
        
        private void Update()
        {
            if (IsAnimate() && _windows.OpenWindows() > 1)
            {
                transform.SetAsFirstSibling();
            }

            if (_pauseShow)
            {
                // With exactly one window open, the pause clears when no SplashView exists or when
                // the found one has stopped animating.
                if (_windows.OpenWindows() == 1)
                {
                    if (_splashView == null)
                    {
                        _splashView = FindObjectOfType<SplashView>();
                    }

                    if (_splashView != null && !_splashView.IsAnimate() || _splashView == null)
                    {
                        _pauseShow = false;
                    }
                }
                else
                {
                    // With any other window count and no SplashView found, the pause holds until a
                    // splash is found and finishes, or the window count drops to one.
                    if (_splashView == null)
                    {
                        return;
                    }

                    if (!_splashView.IsAnimate())
                    {
                        _pauseShow = false;
                    }
                }
            }
            else
            {
                // _isWaiting makes the deferred animation play once, on the frame after _pauseShow
                // clears.
                if (_isWaiting)
                {
                    _isWaiting = false;
                    ShowAnimation();
                }
            }
        }

        /// <summary>
        /// True only when the first clip on layer 0 is named LevelUpShow; any exception is logged
        /// and counts as not animating.
        /// </summary>
        public bool IsAnimate()
        {
            try
            {
                var clips = _animator.GetCurrentAnimatorClipInfo(0);
                return clips.Length > 0 && clips[0].clip.name == "LevelUpShow";
            }
            catch (Exception e)
            {
                Debug.LogError("Странно, но не найдено анимации в splash view " + e.Message);
                return false;
            }
        }
    }
}
