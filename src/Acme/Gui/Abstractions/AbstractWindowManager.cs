/*
 * Tracks whether its window should be visible, hooks listeners only after the view reports that it
 * has shown, and unhooks them on Hide. Each Show or Hide bumps a turn counter, and the view's
 * callbacks compare the turn they captured with the current one. A late callback from an earlier
 * Show or Hide therefore does nothing once another call has come after it.
 */
using System;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Acme.Gui.Abstractions
{
    // The manager of one window: shows its view and listens to it while it is on screen.
    // WindowsController calls Show when the window comes on top and Hide when it is closed or covered.
    public abstract class AbstractWindowManager : IWindowManager
    {
        private readonly IWindowPrefab _window;
        private bool _shown;
        private bool _listening;
        /// <summary>
        /// Counts Show and Hide calls: Show (turn 1) followed by Hide (turn 2) before the view
        /// finishes showing makes OnShown(1) do nothing.
        /// </summary>
        private int _turn;

        protected AbstractWindowManager(IWindowPrefab view)
        {
            _window = view;
        }

        internal IWindowPrefab Prefab => _window;

        public virtual void Show()
        {
            _shown = true;
            var turn = ++_turn;
            SetActive(true);
            _window.Show(() => OnShown(turn));
        }

        public virtual void Hide(Action onComplete = null)
        {
            _shown = false;
            var turn = ++_turn;
            if (_listening)
            {
                _listening = false;
                Unlisten();
            }

            _window.Hide(() => OnHidden(turn, onComplete));
        }

        public abstract void Listen();

        public virtual void Unlisten()
        {
            _window.Unlisten();
        }

        private void OnShown(int turn)
        {
            if (!_shown || turn != _turn || _listening)
            {
                return;
            }

            _listening = true;
            Listen();
        }

        private void OnHidden(int turn, Action onComplete)
        {
            if (!_shown && turn == _turn)
            {
                // The object is turned off only when no Show came after this Hide, but onComplete
                // runs either way.
                SetActive(false);
            }

            onComplete?.Invoke();
        }

        private void SetActive(bool active)
        {
            var component = _window as Component;
            if (component != null && component.gameObject.activeSelf != active)
            {
                component.gameObject.SetActive(active);
            }
        }
    }
}
