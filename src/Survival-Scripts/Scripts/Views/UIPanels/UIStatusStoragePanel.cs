/*
 * Status and storage panel showing a name and description, power-up bonuses, an upgrade section
 * with ingredient slots, and an info strip with a status icon, value and video button. Show fills
 * two description panels with the same data, and ShowPowerUps and HidePowerUps decide which of the
 * two is visible. ShowPanel and HidePanel switch between the upgrade section and the max-level
 * label.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers.Controllers;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels.NewStations;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels {
    public class UIStatusStoragePanel : AbstractPanel {
        [SerializeField] private Text _name;
        
        [SerializeField] private DescriptionPanel _description1;
        [SerializeField] private DescriptionPanel _description2;

        [SerializeField] private UIUpgradableResultSlot[] _slots;
        [SerializeField] private UISimpleButton _upgrade;
        [SerializeField] private PowerUpsStatusPanel _powerUps;
        [SerializeField] private Text _maxLevel;
        [SerializeField] private GameObject _upgradePanel;
        
        [Header("Инфо-панелька")]
        [SerializeField] private Text _statusText;
        [SerializeField] private Image _statusImage;
        [SerializeField] private Text _statusValue;
        [SerializeField] private UISimpleButton _statusVideo;
        [SerializeField] private ButtonWithWaitTimer _cureButtonForPaidVersion;

        public void Listen(Action onUpgrade, Action onVideoHealth)
        {
            _upgrade.Listen(onUpgrade);
            // The paid cure button is hidden and the video button shown and bound; SetStatusInfo
            // can hide the video button again.
            _cureButtonForPaidVersion.gameObject.SetActive(false);
            _statusVideo.gameObject.SetActive(true);
            _statusVideo.Listen(onVideoHealth);
        }
        
        public override void Unlisten()
        {
            _upgrade.Unlisten();
            _statusVideo.Unlisten();
            // Base Unlisten runs after the two buttons are unbound.
            base.Unlisten();
        }

        public void Show(String name, string level, string description, string icon)
        {
            _name.text = name;
            _description1.Set(level, icon, description);
            _description2.Set(level, icon, description);
        }

        public void ShowPowerUps(int level, string bonusBefore, string bonusAfter, string icon, string text, bool forVideo)
        {
            _powerUps.Activate();
            // Two Initialize overloads are called in turn: one takes the bonus values and level,
            // the other the icon, the video flag and the text passed for two parameters.
            _powerUps.Initialize(bonusBefore, bonusAfter, level);
            _powerUps.Initialize(icon, forVideo, text, text);
            _description1.Activate();
            _description2.Deactivate();
        }

        public void HidePowerUps()
        {
            _powerUps.Deactivate();
            _description1.Deactivate();
            _description2.Activate();
        }

        public void ShowPanel(Ingredient[] ingredients, StackContainer container)
        {
            SetPanel(ingredients, container);
            GameObjectHelpers.Deactivate(_maxLevel);
            _upgradePanel.SetActive(true);
        }
        
        public void HidePanel()
        {
            GameObjectHelpers.Activate(_maxLevel);
            _upgradePanel.SetActive(false);
        }
        
        public void SetStatusInfo(string value, string icon, string status, bool isVideoButton)
        {
            UISupport.SetSprite(_statusImage, icon);
            _statusValue.text = value;
            _statusText.text = status;
            _statusVideo.gameObject.SetActive(isVideoButton);
        }
        
        private void SetPanel(Ingredient[] ingredients, StackContainer container)
        {
            // Every slot is deactivated first, so slots left over from a longer earlier list stay
            // hidden. Then each ingredient gets one slot showing the required amount and how many
            // the container holds: needing 5 with 3 stored calls Set(item, 5, false, 3).
            // Ingredients must not outnumber _slots.
            int len = _slots.Length;
            for (int i = 0; i < len; i++)
            {
                _slots[i].Deactivate();
            }

            len = ingredients.Length;
            for (int i = 0; i < len; i++)
            {
                _slots[i].Activate();
                
                int countCore = container.Count(ingredients[i].Thing);
                int countIng = ingredients[i].Amount;
                _slots[i].Set(ingredients[i].Item, countIng, false, countCore);
            }
        }
    }
}
