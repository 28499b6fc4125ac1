/*
 * Box-opening window. ListenWindow binds every close button and the open button, and
 * SetCoinsButton and ShowOpenButton set up the open control. AddPrizeForShow reveals prizes one at
 * a time: each new prize hides the placeholder cell at its index and takes that sibling position.
 * ClearPrizes destroys the prize objects and turns those cells back on, so the prize list and the
 * leading cells stay in step. UnlistenWindow removes the button handlers; the Unlisten override
 * does nothing.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIArmyBoxOpenView : AbstractWindowPrefab, IPopUp
    {
        [SerializeField] private UISimpleButton[] _close;

        [Header("Кнопка открыть")]
        [SerializeField] private UISimpleButton _open;
        [SerializeField] private GameObject _forVideo;
        [SerializeField] private GameObject _forCoins;
        [SerializeField] private Text _textVideoShow;
        [SerializeField] private Text _cost;

        [Header("Ячейки")]
        [SerializeField] private Image[] _cells;
        [SerializeField] private UIUpgradableResultSlot _prefabItemSlot;
        [SerializeField] private Transform _layout;
        
        private int _framePause;
        /// <summary>
        /// Created on the first prize. Entry i is the slot that replaced cell i.
        /// </summary>
        private List<UIUpgradableResultSlot> _prizes;

        public UIArmyBoxOpenView()
        {
        }

        public void ListenWindow(Action onClose, Action onOpen)
        {
            foreach (var close in _close)
            {
                close.Listen(onClose);
            }

            _open.Listen(onOpen);
        }

        public void ClearPrizes()
        {
            // Returns early when no prize has been added yet or the list was already cleared.
            if (_prizes == null ||_prizes.Count == 0)
            {
                return;
            }

            for (int i = 0; i < _prizes.Count; i++)
            {
                Destroy(_prizes[i].gameObject);
                _cells[i].gameObject.SetActive(true);
            }
            _prizes.Clear();
        }
        /// <summary>
        /// Coins mode shows the coin part and hides the video part and its label. The cost text is
        /// written in both modes and shows 0 when cost is left out.
        /// </summary>
        public void SetCoinsButton(bool forCoins, int cost = 0)
        {
            _forVideo.SetActive(!forCoins);
            _forCoins.SetActive(forCoins);
            _cost.text = cost.ToString();
            _textVideoShow.gameObject.SetActive(!forCoins);
        }

        public void ShowOpenButton(bool show)
        {
            _open.gameObject.SetActive(show);
        }
        /// <summary>
        /// The number of prizes so far is the index. With two prizes already shown, the third hides
        /// cell 2 and becomes sibling 2 in the layout. Adding more prizes than there are cells
        /// throws IndexOutOfRangeException.
        /// </summary>
        public void AddPrizeForShow(Item item, int count)
        {
            if (_prizes== null)
            {
                _prizes = new List<UIUpgradableResultSlot>();
            }
            _cells[_prizes.Count].gameObject.SetActive(false);
            var prize = Instantiate(_prefabItemSlot, _layout, false);
            prize.transform.SetSiblingIndex(_prizes.Count);
            prize.Set(item, count, true);
            _prizes.Add(prize);
            // The prize starts at five times its size and a DOTween tween scales it back to normal
            // over one second.
            prize.gameObject.transform.localScale = new Vector3(5, 5, 5);
            prize.gameObject.transform.DOScale(Vector3.one, 1);
        }

        public void UnlistenWindow()
        {
            foreach (var close in _close)
            {
                close.Unlisten();
            }

            _open.Unlisten();
        }

        public override void Unlisten()
        {
        }
    }
}
