/*
 * Keeps the open windows in a list, lowest first, and each entry records whether it is a popup and
 * whether it is shown. Open, Back, BackFull and CloseAll change the list and hide the removed or
 * covered entries, and Reveal then shows what should be visible. Every change to the list bumps
 * _changes, so a Show or open callback that opens or closes windows stops the running pass instead
 * of letting it walk a stale list. Back and BackFull are wired to their signals in the constructor
 * and unwired in Dispose.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using UnityEngine;
using Zenject;

namespace Acme.Gui.Controllers
{
    // The stack of open windows. The first one is the scene's window (CodePoint); a window covers the ones
    // below it, a popup stands over the window below without closing it. OnBack closes the top window,
    // OnBackFull every window above the first; the device's back key runs the top window's close action.
    public class NavigationStack : ITickable, IDisposable
    {
        private class Entry
        {
            public IWindowManager Window;
            public bool Popup;
            /// <summary>
            /// True between Show and Hide, so neither is called twice in a row on the same manager.
            /// </summary>
            public bool Shown;
        }

        private readonly List<Entry> _entries = new List<Entry>();
        private readonly OnBack _onBack;
        private readonly OnBackFull _onBackFull;
        /// <summary>
        /// Change counter that Reveal reads to notice changes made from inside a Show.
        /// </summary>
        private int _changes;

        public NavigationStack(OnBack onBack, OnBackFull onBackFull)
        {
            _onBack = onBack;
            _onBackFull = onBackFull;
            _onBack.Listen(Back);
            _onBackFull.Listen(BackFull);
        }

        public int Count => _entries.Count;

        public void Enter(IWindowManager window)
        {
            if (IndexOf(window) >= 0)
            {
                return;
            }

            // The window is inserted at the bottom, so an Enter after other windows have opened
            // puts the scene window under them; a window already on the stack is ignored.
            _entries.Insert(0, new Entry { Window = window, Popup = IsPopup(window) });
            _changes++;
            Reveal();
        }

        public void Open(IWindowManager window, Action open)
        {
            var index = IndexOf(window);
            if (index >= 0)
            {
                // Reopening a window that is already on the stack first closes it and every window
                // above it, then pushes it again on top.
                CloseFrom(index);
            }

            if (window is IRootWindow && _entries.Count > 1)
            {
                // A root window keeps only the bottom scene window under it.
                CloseFrom(1);
            }

            var popup = IsPopup(window);
            if (!popup)
            {
                Cover();
            }

            var entry = new Entry { Window = window, Popup = popup };
            _entries.Add(entry);
            _changes++;
            try
            {
                open?.Invoke();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }

            // If the open callback already closed this window, it is not shown.
            if (_entries.Contains(entry))
            {
                Reveal();
            }
        }

        public void Back()
        {
            // Back never closes the bottom window.
            if (_entries.Count <= 1)
            {
                return;
            }

            CloseFrom(_entries.Count - 1);
            Reveal();
        }

        public void BackFull()
        {
            if (_entries.Count <= 1)
            {
                return;
            }

            CloseFrom(1);
            Reveal();
        }

        public void CloseAll()
        {
            CloseFrom(0);
        }

        public void Tick()
        {
            if (_entries.Count > 1 && Input.GetKeyUp(KeyCode.Escape))
            {
                var top = _entries[_entries.Count - 1].Window as AbstractWindowManager;
                (top?.Prefab as AbstractWindowPrefab)?.CloseByBackKey();
            }
        }

        public void Dispose()
        {
            _onBack.Unlisten(Back);
            _onBackFull.Unlisten(BackFull);
        }

        private int IndexOf(IWindowManager window)
        {
            return _entries.FindIndex(x => ReferenceEquals(x.Window, window));
        }

        private static bool IsPopup(IWindowManager window)
        {
            return window is IPopUp || (window as AbstractWindowManager)?.Prefab is IPopUp;
        }

        // Closes the windows from the index up, the top one first.
        private void CloseFrom(int index)
        {
            while (_entries.Count > index)
            {
                var entry = _entries[_entries.Count - 1];
                _entries.RemoveAt(_entries.Count - 1);
                _changes++;
                Hide(entry);
            }
        }

        // Hides every window on screen before a window opens over them.
        private void Cover()
        {
            for (var i = _entries.Count - 1; i >= 0; i--)
            {
                // The check guards against a manager's Hide that shrank the list during the loop.
                if (i < _entries.Count)
                {
                    Hide(_entries[i]);
                }
            }
        }

        // Shows the top window and, while it is a popup, the ones under it, the lowest first.
        private void Reveal()
        {
            // For [scene, window, popup, popup], start stops at index 1, so the window and both
            // popups are shown while the scene stays hidden.
            var start = _entries.Count - 1;
            while (start > 0 && _entries[start].Popup)
            {
                start--;
            }

            var changes = _changes;
            for (var i = Math.Max(start, 0); i < _entries.Count; i++)
            {
                var entry = _entries[i];
                if (entry.Shown)
                {
                    continue;
                }

                entry.Shown = true;
                try
                {
                    entry.Window.Show();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }

                // A Show that changed the list ends this pass, since the indices may no longer
                // match the entries.
                if (changes != _changes)
                {
                    return;
                }
            }
        }

        private static void Hide(Entry entry)
        {
            if (!entry.Shown)
            {
                return;
            }

            entry.Shown = false;
            try
            {
                // An empty callback is passed because nothing here waits for the hide to finish.
                entry.Window.Hide(() => { });
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }
    }
}
