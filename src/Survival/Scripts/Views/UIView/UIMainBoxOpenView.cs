/*
 * Main box opening window that builds its prize slots at runtime from a prefab under _layout and
 * tracks them in _prizes. It also switches the open button between free, coins and video variants.
 * AddPrizeForShow creates _prizes lazily and appends to it, RemovePrize removes one slot, and
 * ClearPrizes destroys every spawned slot and empties the list. Callbacks are bound through
 * ListenWindow and UnlistenWindow, while the Unlisten override does nothing.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Survival.Widgets;
using Things.Models;

namespace Survival.Views.UIView
{
    public class UIMainBoxOpenView : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton[] _close;

        [Header("Кнопка открыть")]
        [SerializeField]
        private UISimpleButton _open;
        [SerializeField]
        private GameObject _forVideo;
        [SerializeField]
        private GameObject _forCoins;
        [SerializeField]
        private GameObject _forFree;

        [SerializeField]
        private Text _textVideoShow;
        [SerializeField]
        private Text _textBoxRenew;
        [SerializeField]
        private Text _cost;
        [Header("Ячейки")]
        [SerializeField]
        private UIUpgradableResultSlot _prefabItemSlot;
        [SerializeField]
        private Transform _layout;

        private int _framePause;
        private List<UIUpgradableResultSlot> _prizes;

        public void ListenWindow(Action onClose, Action onOpen)
        {
            foreach (var button in _close)
            {
                button.Listen(onClose);
            }

            _open.Listen(onOpen);
        }

        public void ClearPrizes()
        {
            // A null or empty list means no slot has been spawned yet, so there is nothing to
            // destroy.
            if (_prizes == null || _prizes.Count == 0)
                return;

            for (int i = 0; i < _prizes.Count; i++)
            {
                // Each slot's GameObject is destroyed before the list is cleared, so no slot stays
                // in the layout once _prizes is empty.
                Destroy(_prizes[i].gameObject);
            }

            _prizes.Clear();
        }

        public void SetCoinsButton(bool forCoins, int cost = 0)
        {
            // A cost of -1 means the free state: only the free variant and the renew text show,
            // and forCoins is ignored.
            if(cost == -1)
            {
                _forFree.SetActive(true);
                _forVideo.SetActive(false);
                _forCoins.SetActive(false);

                _textVideoShow.gameObject.SetActive(false);
                _textBoxRenew.gameObject.SetActive(true);

                return;
            }

            // Otherwise the free and video variants hide, and the coins variant follows forCoins.
            // For example, (true, 120) shows the coins variant labeled "120" and hides both texts.
            _forFree.SetActive(false);
            _forVideo.SetActive(false);
            _forCoins.SetActive(forCoins);
            this._cost.text = cost.ToString();

            _textBoxRenew.gameObject.SetActive(false);
            _textVideoShow.gameObject.SetActive(false);
        }

        public void ShowOpenButton(bool show)
        {
            _open.gameObject.SetActive(show);
        }

        public void AddPrizeForShow(Item item, int count)
        {
            if (_prizes == null)
                _prizes = new List<UIUpgradableResultSlot>();

            // Passing false keeps the prefab's local layout values under _layout instead of
            // preserving its world position.
            var prize = Instantiate(_prefabItemSlot, _layout, false);
            // Setting the sibling index to the current count places the new slot right after the
            // tracked ones, so on-screen order matches the order prizes were added.
            prize.transform.SetSiblingIndex(_prizes.Count);
            prize.Set(item, count, true);
            _prizes.Add(prize);
        }

        public void RemovePrize(int index)
        {
            // Index follows add order, and after removal every later prize moves down one index in
            // both the list and the layout.
            Destroy(_prizes[index].gameObject);
            this._prizes.RemoveAt(index);
        }

        public void UnlistenWindow()
        {
            foreach (var button in _close)
            {
                button.Unlisten();
            }

            _open.Unlisten();
        }

        public override void Unlisten()
        {

        }
    }
}
