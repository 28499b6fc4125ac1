/*
 * Purchase popup view with two parallel button sets, one per platform; each button reports its
 * array index and only the set matching the platform flag is shown. SetButtonCosts writes price
 * strings into the matching text array by index. SetCells shows one result slot per ingredient and
 * hides the rest.
 */
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;

namespace DefaultNamespace.NewYear.Popup
{
    using System;
    using System.Collections.Generic;
    using Things.Models;
    using UnityEngine;
    using UnityEngine.UI;

    public class NewYearItemPurchaseView : SlidingWindowPrefab
    {
        [SerializeField] private Text[] _buttonsAndroidCost;
        [SerializeField] private Text[] _buttonsIOSCost;
        [SerializeField] private UISimpleButton[] _buttonsAndroid;
        [SerializeField] private UISimpleButton[] _buttonsIOS;
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private UIUpgradableResultSlot[] _cells;

        public void Listen(Action<int> onButton, Action onClose)
        {
            // Moved to last sibling so the popup draws over the UI that was already under the same
            // parent.
            transform.SetAsLastSibling();
            for (var i = 0; i < _buttonsAndroid.Length; i++)
            {
                // Both sets pass the same onButton with index i, so Android button i and iOS
                // button i report the same choice.
                _buttonsAndroid[i].Listen(onButton, i);
            }

            for (var i = 0; i < _buttonsIOS.Length; i++)
            {
                _buttonsIOS[i].Listen(onButton, i);
            }

            _closeButton.Listen(onClose);
        }

        public override void Unlisten()
        {
            for (var i = 0; i < _buttonsAndroid.Length; i++)
            {
                _buttonsAndroid[i].Unlisten();
            }

            for (var i = 0; i < _buttonsIOS.Length; i++)
            {
                _buttonsIOS[i].Unlisten();
            }
        }

        public void SetButtonCosts(string[] cost, bool android)
        {
            if (android)
            {
                // The loop runs over cost, so cost must not be longer than the text array; a
                // shorter cost array leaves the later texts unchanged.
                for (var i = 0; i < cost.Length; i++)
                {
                    // Skips slots whose Text reference is empty in the inspector array.
                    if (_buttonsAndroidCost[i] != null)
                    {
                        _buttonsAndroidCost[i].text = cost[i];
                    }
                }
            }
            else
            {
                for (var i = 0; i < cost.Length; i++)
                {
                    if (_buttonsIOSCost[i] != null)
                    {
                        _buttonsIOSCost[i].text = cost[i];
                    }
                }
            }
        }

        public void ShowButtonsPack(bool android)
        {
            for (var i = 0; i < _buttonsAndroid.Length; i++)
            {
                _buttonsAndroid[i].gameObject.SetActive(android);
            }

            for (var i = 0; i < _buttonsIOS.Length; i++)
            {
                _buttonsIOS[i].gameObject.SetActive(!android);
            }
        }

        public void SetCells(List<Ingredient> items)
        {
            for (var i = 0; i < _cells.Length; i++)
            {
                // Example: with 5 cells and 3 items, cells 0 to 2 are shown and filled and cells 3
                // and 4 are hidden; items beyond the cell count are not shown.
                _cells[i].gameObject.SetActive(i < items.Count);
                if (i < items.Count)
                {
                    _cells[i].Set(items[i].Item, items[i].Amount);
                }
            }
        }
    }
}
