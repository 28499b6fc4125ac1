/*
 * Base for every shop cell view. MainSet fills the shared name, price, ribbon, width, description
 * and blocking-timer widgets from a Data object, then calls the subclass's Set hook for its own
 * content. Optional widgets left unassigned are skipped. Every frame, Update checks the blocking
 * timer again, so the buy button stays hidden while the named timer in BlockingTimers is still
 * running.
 */
using System;
using System.Collections.Generic;
using Acme.Helpers;
using Acme.Utils;
using ModernShop.Cells;
using ModernShop.Other;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.ModernShop
{
    public abstract class ModernShopBaseCellView : MonoBehaviour
    {
        /// <summary>
        /// One plain bag of values for every cell type, and each subclass reads only the fields it
        /// needs.
        /// </summary>
        public class Data
        {
            public TypeRibbon    TypeRibbon  = TypeRibbon.None;
            public string        Name;
            public string        Description;
            public List<Item>    Items       = new List<Item>();
            /// <summary>
            /// Starts with one zero entry, so cells that read Quantity[0] work even when no
            /// quantities are given.
            /// </summary>
            public List<int>     Quantity    = new List<int>() { 0 };
            public string        Price;
            public bool          ForVideo;
            public string        Icon;
            public bool          IsCraft;
            public float         Width;
            public bool          IsAlwaysOpen;
            public string        ButtonName;
            public bool          Enabled;
            public string        BlockingTimer;
        }
        
        [SerializeField] protected Text          _name;
        [SerializeField] protected UISimpleButton _button;
        [SerializeField] protected Text          _price;
        [SerializeField] protected ModernShopRibbon _ribbon;
        [SerializeField] protected Text          _description;
        [SerializeField] protected GameObject    _videoImage;
        
        [Header("Блокирующий кнопку таймер")]
        [SerializeField] protected GameObject _blockingButton;
        [SerializeField] protected Text _timerText;
        
        [Inject] private BlockingTimers _blockingTimers;
        
        /// <summary>
        /// The key of the timer that blocks the button; it is kept so Update can check it again
        /// each frame.
        /// </summary>
        private string _blockingTimer;
        
        protected abstract void Set(Data data);

        /// <summary>
        /// The shared fields are set before Set(data), so a subclass can change them in its hook.
        /// Returning this lets callers chain calls.
        /// </summary>
        public ModernShopBaseCellView MainSet(Data data)
        {
            SetName(data.Name);
            SetPrice(data.Price, data.ForVideo);
            SetRibbon(data.TypeRibbon);
            SetWidth(data.Width);
            SetDescription(data.Description);
            _blockingTimer = data.BlockingTimer;
            SetBlockingButton(_blockingTimer);
            Set(data);
            return this;
        }
        
        public void Listen(Action<string> onClick, string uid)
        {
            if (_button != null)
            {
                _button.Listen(onClick, uid);
            }
        }
        
        public void Unlisten()
        {
            if (_button != null)
            {
                _button.Unlisten();
            }
        }
        
        private void SetRibbon(TypeRibbon type)
        {
            if (_ribbon != null)
            {
                _ribbon.Set(type);
            }
        }

        private void SetName(string text)
        {
            if (_name != null)
            {
                _name.text = text;
            }
        }

        /// <summary>
        /// Changes only the width and keeps the current height. The GameObject must have a
        /// RectTransform.
        /// </summary>
        private void SetWidth(float width)
        {
            var rectTransform = GetComponent<RectTransform>();
            rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
        }
        
        /// <summary>
        /// The price text and the video image swap with ForVideo. If _price is not assigned, the
        /// video image is left alone too.
        /// </summary>
        private void SetPrice(string price, bool forVideo)
        {
            if (_price == null) return;
            _price.gameObject.SetActive(!forVideo);
            if (_videoImage != null)
            {
                _videoImage.SetActive(forVideo);
            }
            _price.text = price;
        }
        
        private void SetDescription(string description)
        {
            if (_description != null)
            {
                _description.text = description;
            }
        }
        
        private void Update()
        {
            SetBlockingButton(_blockingTimer);
        }
        
        /// <summary>
        /// Without a timer key the button is always shown. Otherwise, a remaining time of 0 shows
        /// the button, and any other value shows the blocking button with the raw remaining value
        /// as text.
        /// </summary>
        private void SetBlockingButton(string blockingTimer)
        {
            if (_blockingButton == null || _timerText == null) return;
            
            if(string.IsNullOrEmpty(_blockingTimer))
            {
                _button.gameObject.SetActive(true);
                _blockingButton.SetActive(false);
                return;
            }
            
            var remainingTime = _blockingTimers.RemainingTime(blockingTimer);
            _blockingButton.SetActive(remainingTime != 0);
            _button.gameObject.SetActive(remainingTime == 0);
            _timerText.text = remainingTime.ToString();
        }
    }
}
