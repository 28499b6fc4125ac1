/*
 * Drives a popup telling the player that an item, named by a uid, is missing, and offering to
 * craft it. Open stores the uid and fills the view with a localized header, description and button
 * text, building the text keys from the uid. The OK action fires the back signal twice and then
 * opens the crafting window for the Decorative category with the stored uid. The close action
 * fires back once.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Gui.Interfaces;
using System;
using Survival.Signals;
using Survival.Views;
using Survival.Views.UIView;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using UnityEngine;

using UnityEngine.UI;
using Zenject;
namespace Survival.Windows
{
    public class BuildStatusStoragePopupManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly UIGoToStatusStoragePopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly BuildStatusStoragePopupManager.Transitions _transitions;
        private string _uid;

        public BuildStatusStoragePopupManager(UIGoToStatusStoragePopup view,
            OnBack onBack, BuildStatusStoragePopupManager.Transitions transitions, LocalizationManager localization)
          : base((IWindowPrefab)view)
        {
            this._view = view;
            this._onBack = onBack;
            this._localization = localization;
            this._transitions = transitions;
            Debug.Log($"Survival.Windows----{this.GetType().Name}=========>   " + _view.name);
        }

        public override void Listen()
        {
            // The first view callback is the confirm action and the second is the close action.
            this._view.Listen(new Action(this.OnOk), new Action(this.OnClose));
        }

        public override void Unlisten()
        {
            this._view.Unlisten();
        }

        public void Open(string uid)
        {
            Debug.Log($"Survival.Windows----{this.GetType().Name}=========>   " + _view.name);
            this._uid = uid;
            // For a uid of X the keys are Popups.NoX.Header and Popups.NoX.Description; only the
            // header is upper-cased.
            string header = this._localization.Get("Popups.No" + uid + ".Header").ToUpper();
            string description = this._localization.Get("Popups.No" + uid + ".Description");
            // The button label comes from a fixed key and does not depend on the uid.
            string craft = this._localization.Get("NoBoatWindow.ButtonBuild");
            this._view.Refresh(header, description, craft);
        }

        private void OnClose()
        {
            this._onBack.Fire();
        }

        private void OnOk()
        {
            this._onBack.Fire();
            this._onBack.Fire();
            // _uid is whatever the last Open stored; it is null if Open was never called.
            this._transitions.Crafting.Fire(new CraftingStudiedManager.CraftOpenValue("Decorative", this._uid));
        }
        public class Transitions
        {
            public readonly OpenSignal<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue> Crafting;

            public Transitions(WindowsController windows)
            {
                // The crafting open signal is fetched from the windows controller once, when the
                // transitions are built.
                this.Crafting = windows.Window<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue>();
            }
        }
    }
}
