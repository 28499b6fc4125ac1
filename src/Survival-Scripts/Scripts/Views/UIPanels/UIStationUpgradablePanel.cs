/*
 * Upgradable station panel that shows a level, an upgrade progress display, bonuses and a premium
 * offer alongside its Input and Output containers. Its centre area has three mutually exclusive
 * states, switched by SetRecipe, ResetRecipe and ShowOpenNewSlot: the result display with bonuses,
 * the choose-recipe prompt, or the open-new-slot prompt. ShowPremiumPanel and HidePremiumPanel
 * swap the whole main panel for the premium panel and back. The slot and level setters forward to
 * the progress and upgradable displays.
 */
using System;
using System.Collections.Generic;
using Acme.Helpers;
using Containers.Controllers;
using Other.UISupport;
using Survival.Models;
using Survival.Scales.DataBase;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels.NewStations;
using Things.Models;
using UnityEngine;

namespace Survival.Views.UIPanels {
    public class UIStationUpgradablePanel : UIStationAbstractPanel {
        [SerializeField] UIDragContainerDisplay _gridOutput;
        [SerializeField] private UnityEngine.UI.Text _duration;
        [SerializeField] private UnityEngine.UI.Text _resultText;
        [SerializeField] private UnityEngine.UI.Text _buttonText;
        
        [SerializeField] private UIUpgradableResultDisplay _resultDisplay;
        [SerializeField] private UIBonfireProgressContainerDisplay _progressDisplay;
        [SerializeField] private UIUpgradableDisplay _uiUpgradableDisplay;
        [SerializeField] private BonusesPanel _bonuses;

        [SerializeField] private GameObject _choiseRecipe;
        [SerializeField] private GameObject _openNewSlot;

        
        [SerializeField] private UnityEngine.UI.Text _level;
        
        [Header("Premium")]
        [SerializeField] GameObject _mainPanel;
        [SerializeField] GameObject _premiumPanel;
        [SerializeField] private UISimpleButton _premium;
        [SerializeField] private UnityEngine.UI.Text _itemName;
        [SerializeField] private UnityEngine.UI.Text _panelDescription;
        [SerializeField] private UnityEngine.UI.Image _itemIcon;

        #region PUBLIC
     
        public void Listen(string name, Action<int> onCollect, Action onBack,
            Action onCook, Action<int> onBuy, Action<int> onFirstBuy, Action<int> onSpeedUp, Action onUpgradeEnabled, Action onUpgradeDisabled, string level,Action onPremium, Bonus[] bonuses = null) {
            // A null drag item is stored, so cells created by ContainerListen get none. The base
            // buttons get empty actions, and slot actions go through the progress display instead.
            Listen(name, () => { }, null, () => { });
            _uiUpgradableDisplay.Listen(onUpgradeEnabled, onUpgradeDisabled);
            _resultDisplay.Listen(onBack, onCook);
            _progressDisplay.Listen(onBuy, onCollect, onSpeedUp, onFirstBuy);
            _level.text = level;
            // Passes false here, where the bonfire panel passes true.
            _progressDisplay.SetDublonIcon(false);
            _premium.Listen(onPremium);
            // Bonuses may be omitted, and null resets the bonuses panel.
            SetBonuses(bonuses);
        }
        
        public override void Unlisten()
        {
            _resultDisplay.Unlisten();
            _progressDisplay.Unlisten();
            _uiUpgradableDisplay.Unlisten();
            _premium.Unlisten();
            // Base Unlisten runs last, so the base speed-up and collect buttons are unbound too.
            base.Unlisten();
        }

        public override void ContainerRegister()
        {
            base.ContainerRegister();
            // Output uses the input cell prefab, placed in the output grid.
            _containers.Add("Output", new Container(_cellInputPrefab, _gridOutput));
        }

        public void ShowPremiumPanel(string itemName, string itemIcon, string panelDescription)
        {
            D.Plain("ShowPremiumPanel").Green.Log();
            // The premium and main panels are swapped as a pair, and HidePremiumPanel reverses
            // both.
            _premiumPanel.Activate();
            _mainPanel.Deactivate();
            _itemName.text = itemName;
            UISupport.SetSprite(_itemIcon, itemIcon);
            _panelDescription.text = panelDescription;
        }

        public void HidePremiumPanel()
        {
            D.Plain("HidePremiumPanel").Green.Log();
            _premiumPanel.Deactivate();
            _mainPanel.Activate();
        }

        private void SetBonuses(Bonus[] bonuses)
        {
            // Null clears the bonuses panel instead of leaving the bonuses from an earlier Listen.
            if (bonuses == null)
            {
                _bonuses.Reset();
            }
            else
            {
                _bonuses.SetBonuses(bonuses);
            }
        }

        public void ShowHint(int index, string text, string icon)
        {
            _progressDisplay.ShowHint(index, text, icon);
        }

        /// <summary>
        /// Switches to the recipe state, the only one of the three with bonuses visible. The
        /// duration label shows the timer argument formatted by TimeUtil, not recipe.Duration.
        /// </summary>
        public void SetRecipe(StationRecipe recipe, StackContainer container, string buttonText, int timer, List<WindowView> effects)
        {
            GameObjectHelpers.Activate(_resultDisplay);
            GameObjectHelpers.Deactivate(_choiseRecipe);
            GameObjectHelpers.Deactivate(_openNewSlot);
            GameObjectHelpers.Activate(_bonuses);
            _duration.text = GetTime(timer);
            _resultDisplay.SetRecipe(recipe, container, effects);
            
            GameObjectHelpers.Activate(_bonuses);
            _buttonText.text = buttonText;
        }

        private string GetTime(int time)
        {
            string str = Acme.Utils.TimeUtil.GetHMSFromSecons(time); 
            return str;
        }
        
        /// <summary>
        /// Returns to the choose-recipe state, with the bonuses hidden.
        /// </summary>
        public void ResetRecipe() 
        {
            GameObjectHelpers.Deactivate(_resultDisplay);
            GameObjectHelpers.Deactivate(_openNewSlot);
            GameObjectHelpers.Activate(_choiseRecipe);
            GameObjectHelpers.Deactivate(_bonuses);
        }

        /// <summary>
        /// Open-new-slot state: the result display, the choose-recipe prompt and the bonuses are
        /// all hidden.
        /// </summary>
        public void ShowOpenNewSlot()
        {
            GameObjectHelpers.Deactivate(_resultDisplay);
            GameObjectHelpers.Activate(_openNewSlot);
            GameObjectHelpers.Deactivate(_bonuses);
            GameObjectHelpers.Deactivate(_choiseRecipe);
            GameObjectHelpers.Deactivate(_bonuses);
        }


        #region Buy cells
        public void SetTimer(int index, int time) {
            _progressDisplay.SetTimer(index, time);
        }
        
        public void ResetItem(int index)
        {
            _progressDisplay.ResetItem(index);
        }

        public void SetItem(int index, Item sprite, int count, string buttonText)
        {
            _progressDisplay.SetItem(index, sprite, count, buttonText);
        }
        
        public void RefreshSlot(int index, int condition)
        {
            _progressDisplay.SetSlot(index, condition);
        }

        public void SetCostBuyCells(int buyCost, bool firstBuy)
        {
            _progressDisplay.SetCostBuyCells(buyCost, firstBuy);
        }

        public void SetBlink(int index, bool cond)
        {
            _progressDisplay.SetBlink(index, cond);
        }

        public void SetMaxLevel()
        {
            _uiUpgradableDisplay.SetMaxLevel();
        }
        public void SetLevel(string prev, string next)
        {
            _uiUpgradableDisplay.SetLevel(prev, next);
        }
        
        /// <summary>
        /// The value is forwarded as given, with no clamping here.
        /// </summary>
        public void SetProgress(float normalized)
        {
            _uiUpgradableDisplay.SetProgress(normalized);
        }

        /// <summary>
        /// Forwards to the progress display's Activate for the slot at index.
        /// </summary>
        public void ActivateSlot(int index, bool cond)
        {
            _progressDisplay.Activate(index, cond);
        }

        public void FocusButton(bool flashing)
        {
            _resultDisplay.FocusButton(flashing);
        }
        #endregion
        #endregion
    }
}
