/*
 * Upgrade confirmation popup: shows current and next level icons, an uppercased header and one
 * ingredient slot per required item, and binds upgrade and cancel callbacks.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Other.UISupport;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIConstructionUpgradePopup : AbstractWindowPrefab
    {
        //------------------------------------------------------
        [SerializeField] private Image _currentLevel;
        [SerializeField] private Image _nextLevel;
        [SerializeField] private Text _header;
        [SerializeField] private UIUpgradableResultSlot[] _ingredients;
        [SerializeField] private Survival.Widgets.UI.Button.UISimpleButton _cancel;
        [SerializeField] private Survival.Widgets.UI.Button.UISimpleButton _upgrade;

        public void Listen(Action onUpgrade, Action onCancel)
        {
            _cancel.Listen(onCancel);
            _upgrade.Listen(onUpgrade);
        }

        public override void Unlisten()
        {
            _cancel.Unlisten();
            _upgrade.Unlisten();
        }

        public void Show(string currentIcon, string nextIcon, List<Item> items, List<int> counts, List<int> currents, string text)
        {
            UISupport.SetSprite(_currentLevel, currentIcon);
            UISupport.SetSprite(_nextLevel, nextIcon);
            _header.text = text.ToUpper();
            // Every slot is hidden first so that slots left over from a longer previous list do
            // not stay visible.
            foreach (var slot in _ingredients)
            {
                GameObjectHelpers.Deactivate(slot);
            }
            // items, counts and currents are read by the same index, so all three need at least
            // items.Count entries and _ingredients at least that many slots; e.g. two items light
            // slots 0 and 1 only.
            for (var i = 0; i < items.Count; i++)
            {
                GameObjectHelpers.Activate(_ingredients[i]);
                _ingredients[i].Set(items[i], counts[i], false, currents[i]);
            }
        }
    }
}
