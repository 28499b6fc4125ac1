/*
 * Shows a short "gained item" notice in the console view each time the AddItemMessage signal
 * fires, using the icon, localized name, count and background icon looked up from the item
 * database. A notice that arrives while the view is inactive in the hierarchy is queued as a
 * closure and replayed on the next Step call. IsPaused is true exactly while the view is inactive.
 * The label text is set once at construction and again on each language change. All three signal
 * subscriptions made in the constructor are dropped together when the level unloads.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using LoadLevelManager.Signals;
using Spreadsheets.Stepables;
using Survival.Signals;
using Survival.Views;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    public class ConsoleManager : IHud, IStepable, IPanel
    {
        private readonly Survival.Views.UIConsoleView _view;
        private readonly Items _db;
        private readonly LocalizationManager _localization;
        private readonly AddMessage _addMessage;
        private readonly AddItemMessage _addItemMessage;

        private readonly Acme.Localization.Signals.LocalizationSignal.OnLanguageChanged _languageChanged;
        private readonly UnloadLevel _unloadLevel;
        /// <summary>
        /// Pending notices recorded while the view was hidden; Show fills this list and Step drains
        /// and clears it.
        /// </summary>
        private List<Action> _shows = new List<Action>();

        public ConsoleManager(
            Survival.Views.UIConsoleView view,
            Items db,
            LocalizationManager localization,
            AddItemMessage addItemMessage,
            UnloadLevel unloadLevel,
            Acme.Localization.Signals.LocalizationSignal.OnLanguageChanged languageChanged)
        {
            _view = view;
            _db = db;
            _localization = localization;
            _addItemMessage = addItemMessage;
            _languageChanged = languageChanged;
            _unloadLevel = unloadLevel;
            // The subscriptions made here are removed in OnUnloadLevel, so the instance stops
            // reacting once the level unloads.
            _unloadLevel.Listen(OnUnloadLevel);

            _addItemMessage.Listen(Show);
            _languageChanged.Listen(SetLable);
            // Set the label right away so the view has text before any language change fires.
            SetLable();
        }

        public string Uid => "Console";

        private void SetLable()
        {
            _view.SetLable(_localization.Get("Console", "GainedItemFormat"));
        }

        private void Show(ThingType item, int count)
        {
            if (_view == null)
            {
                return;
            }
            // activeInHierarchy is false when the view or any parent is disabled; item and count
            // are captured in the closure, so the later notice uses the same values.
            if (!_view.gameObject.activeInHierarchy)
            {
                _shows.Add(() => { ShowNow(item, count); });
                return;
            }
            ShowNow(item, count);
        }

        private void ShowNow(ThingType thing, int count)
        {
            // A thing type with no database entry produces no notice.
            Item item = _db.Get(thing);
            if (item == null || _view == null)
            {
                return;
            }

            _view.Show(item.Icon, _localization.Get(item.Uid.Uid, "Name"), count,item.BackgroundIcon);
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {

        }

        public void Unlisten()
        {

        }

        private void OnUnloadLevel()
        {
            // This unsubscribes from inside the same listener callback that is running.
            _unloadLevel.Unlisten(OnUnloadLevel);
            _addItemMessage.Unlisten(Show);
            _languageChanged.Unlisten(SetLable);
        }

        public bool IsPaused => !_view.gameObject.activeInHierarchy;

        public void Step()
        {
            if (_shows != null && _shows.Count > 0)
            {
                foreach (var show in _shows)
                {
                    show();
                }

                // Clear after the loop rather than inside it, because changing a List during
                // foreach throws; for example, two items gained while hidden give two closures,
                // both shown on the next Step, and then the list is empty.
                _shows.Clear();
            }
        }
    }
}
