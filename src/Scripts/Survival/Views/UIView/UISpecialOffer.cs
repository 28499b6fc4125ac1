/*
 * View for the special offer window. SetData writes the price and coin amount and fills one slot
 * per item image. Listen and Unlisten bind the close and buy buttons to the window manager's
 * callbacks.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Adrvertise;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIView
{
    public class UISpecialOffer : AbstractWindowPrefab, IPopUp
    {
        [SerializeField]
        private Text _realMoneyCost;
    
        [Header("То что даем")]
        [SerializeField]
        private Text _moneyInOffer;
        [SerializeField] 
        private Image[] _itemImages;
        [SerializeField]
        private Text[] _itemTexts;
        [SerializeField]
        private Text[] _amountTexts;
    
        [Header("Кнопки")]
        [SerializeField]
        private UISimpleButton _closeButton;
        [SerializeField]
        private UISimpleButton _buyButton;
	
        [Inject]
        private LocalizationManager _localization;
        [Inject]
        private IDataService _dataService;
        [Inject]
        private AnalyticsRaft _analyticsRaft;

        private const string AB_TEST_SAVEKEY = "abtest.button.specialoffer";
        
        public void SetData(string realMoney, string moneyForGive, List<Item> items, List<int> amount)
        {
            _realMoneyCost.text = realMoney;
            _moneyInOffer.text = moneyForGive;

            for (var i = 0; i < _itemImages.Length; i++)
            {
                // items and amount are read at the same index, so amount needs at least as many
                // entries as items, and the text arrays need at least as many as the image array.
                // Slots past the item count have the image's parent object hidden.
                if (i < items.Count)
                {
                    _itemImages[i].SetSprite(items[i].Icon);
                    // The localized name is looked up with the item uid and the "Name" field, then
                    // shown in uppercase.
                    _itemTexts[i].text = _localization.Get(items[i].Uid.Uid, "Name").ToUpper();
                    _amountTexts[i].text = amount[i].ToString();
                }
                else
                {
                    _itemImages[i].transform.parent.gameObject.SetActive(false);
                }
            }
        }
        
        public void Listen(Action onBuy, Action onClose)
        {
            _closeButton.Listen(onClose);
            _buyButton.Listen(onBuy);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _buyButton.Unlisten();
        }
    }
}
