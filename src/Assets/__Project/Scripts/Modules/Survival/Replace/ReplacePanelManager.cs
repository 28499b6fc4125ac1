/*
 * This manager drives the replace HUD panel. It passes the panel's six button callbacks on as
 * replace signals and updates the panel's layout when those signals fire. Init opens the panel
 * with Cancel and the select-for-replace button, Craft opens it and falls through to the custom
 * layout, and Choose picks the custom or full layout and flags buildings at max level. Reset hides
 * the panel and brings the belt bar back. The panel also lets the player confirm a highlighted
 * object for replacement, and it asks for confirmation before removing a building.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Construct.Controllers;
using Construct.Model;
using Construct.Replace.Signals;
using Construct.Replace.View;
using DropContainers;
using LoadLevelManager.Signals;
using Survival;
using Survival.Drawers;
using Survival.Signals;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;

namespace Construct.Replace
{
    public class ReplacePanelManager : IHud, Acme.Gui.Interfaces.IPanel
    {
        public class Transitions
        {
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;

            public Transitions(WindowsController window)
            {
                YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
            }
        }

        private readonly ReplacePanel _view;
        private readonly ReplaceSignals _replaceSignals;
        private readonly PressButton _pressButton;
        private readonly HideBeltBar _hideBeltBar;
        private readonly Builder _builder;
        private readonly UnloadLevel _unloadLevel;
        private readonly Transitions _transitions;
        private readonly InteractableInterface.Signals.UpdateInterfaceTree _updateInterfaceTree;
        private bool _isSelectObjectForReplace;

        public ReplacePanelManager(
            ReplacePanel view,
            HideBeltBar hideBeltBar, 
            Builder builder, 
            UnloadLevel unloadLevel,
            Transitions transitions,
            ReplaceSignals replaceSignals, 
            InteractableInterface.Signals.UpdateInterfaceTree updateInterfaceTree,
            PressButton pressButton)
        {
            _view = view;
            _replaceSignals = replaceSignals;
            _pressButton = pressButton;
            _hideBeltBar = hideBeltBar;
            _builder = builder;
            _unloadLevel = unloadLevel;
            _transitions = transitions;
            _updateInterfaceTree = updateInterfaceTree;
            _unloadLevel.Listen(OnUnloadLevel);
            _replaceSignals.ChooseReplace.Listen(OnChoose);
            _replaceSignals.ResetReplace.Listen(OnReset);
            _replaceSignals.InitReplace.Listen(OnInit);
            _replaceSignals.CraftBuilding.Listen(OnCraft);
            _replaceSignals.HighLight.Listen(OnHighLight);
        }

        public string Uid => "Replace";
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
            // The view receives the callbacks in the order Cancel, Rotate, Replace, Remove,
            // Upgrade, GetForReplace.
            _view.Listen(Cancel, Rotate, Replace, Remove, Upgrade, GetForReplace);
            _view.HideAll();
        }

        public void SetInteractable(string uid)
        {
            _view.SetInteractable(uid);
        }

        /// <summary>
        /// This runs only after a highlight-on signal. Firing highlight off with a null object ends
        /// the highlight.
        /// </summary>
        private void GetForReplace()
        {
            if (!_isSelectObjectForReplace)
            {
                return;
            }
            
            _replaceSignals.HighLight.Fire(false, null);
        }

        /// <summary>
        /// Only highlight-on signals are handled. They arm the select button and make it blink;
        /// highlight-off signals are ignored here.
        /// </summary>
        private void OnHighLight(bool cond, GameObject obj)
        {
            if (!cond)
            {
                return;
            }
            _isSelectObjectForReplace = true;
            _view.BlinkGetForReplace();
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnUnloadLevel()
        {
            _unloadLevel.Unlisten(OnUnloadLevel);
            _replaceSignals.ChooseReplace.Unlisten(OnChoose);
            _replaceSignals.ResetReplace.Unlisten(OnReset);
            _replaceSignals.InitReplace.Unlisten(OnInit);
            _replaceSignals.CraftBuilding.Unlisten(OnCraft);
            _replaceSignals.HighLight.Unlisten(OnHighLight);
        }

        /// <summary>
        /// The panel is hidden first, and Close runs as the hide callback.
        /// </summary>
        private void Cancel()
        {
            _view.Show(false, Close);
        }

        private void Close()
        {
            if (_isSelectObjectForReplace)
            {
                _replaceSignals.HighLight.Fire(false, null);
            }
            _replaceSignals.ResetReplace.Fire();
        }

        private void Rotate()
        {
            _replaceSignals.RotateBuilding.Fire();
        }

        private void Replace()
        {
            // The handler is attached only around the button press. Only reloads that ArmsDrawer
            // raises synchronously during the press start the panel's reload animation, and
            // removing the handler keeps later reloads from reaching the view.
            ArmsDrawer.Reload += Reload;
            _pressButton.Fire(HudControlsManager.TypeButtons.First);
            ArmsDrawer.Reload -= Reload;
        }

        private void Reload(float delay)
        {
            _view.StartReload(delay);
        }

        /// <summary>
        /// Yes fires the Remove signal. No resets replace mode.
        /// </summary>
        private void Remove()
        {
            var data = new YesNoPopupManager.Data
            {
                OnYes = OnYes,
                OnNo = () => { _replaceSignals.ResetReplace.Fire(); },
                Uid = "RemoveConstruction"
            };
            _transitions.YesNoPopup.Fire(data);
        }

        private void OnYes()
        {
            _replaceSignals.RemoveBuilding.Fire();
        }

        private void Upgrade()
        {
            _replaceSignals.UpgradeBuilding.Fire();
        }

        private void OnInit()
        {
            _isSelectObjectForReplace = false;
            _view.Show(true);
            _view.ShowCancel();
            _view.ShowGetForReplace(true);
            _view.ShowMaxLevel(false);
            _hideBeltBar.Fire(true);
        }

        /// <summary>
        /// With a null instance, OnChoose shows the custom layout.
        /// </summary>
        private void OnCraft()
        {
            _hideBeltBar.Fire(true);
            _view.ShowMaxLevel(false);
            _view.ShowGetForReplace(false);
            _view.Show(true);
            OnChoose(null);
        }

        private void OnChoose(ConstructionInstance instance)
        {
            _view.ShowGetForReplace(false);
            
            // A null instance (craft mode) or a drop container gets the custom layout instead of
            // the full one.
            if (instance == null || instance.GetComponent<DropContainerComponent>())
            {
                _view.ShowCustom();
            }
            else
            {
                // The flag is true once the level reaches the element's MaxLevel. For example,
                // MaxLevel 3 with level 3 shows the max-level marker.
                var maxLevel = _builder.GetElement(instance.Element).MaxLevel <= instance.Level;
                _view.ShowMaxLevel(maxLevel);
                _view.ShowAll();
            }
        }

        private void OnReset()
        {
            // The view may be null here, for example if it was destroyed first during teardown.
            if (_view != null)
            {
                _view.Show(false);
            }
            
            _hideBeltBar.Fire(false);
        }
    }
}
