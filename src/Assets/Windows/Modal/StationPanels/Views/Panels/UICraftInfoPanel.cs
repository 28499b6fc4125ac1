/*
 * Detail panel for a craftable item, with an icon, caption, description, resource rows, a level
 * lock or inventory button, and a craft button. A craft press goes through OnCraft, which asks the
 * onCraft callback whether crafting succeeded, then triggers the "Action" animation and waits out
 * its length before calling onRefresh. During that wait, _isAnim stops SetInfo from overwriting
 * the "+1" created label. SetLevel, SetInventoryButton and SetCraft choose which of the level
 * panel, inventory button and craft button are shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Acme.Gui.Button;
using Acme.Localization.Controllers;
using Acme.Helpers;
using InteractableDescription.Views;
using UnityEngine;
using Things.Enums;
using Things.Models;
using Survival.Widgets;
using Survival.Windows;
using Zenject;
using UnityEngine.UI;
using Survival.Widgets.Craft;
using Other.UISupport;

namespace Survival.Views.Panels
{
    public class UICraftInfoPanel : Acme.Gui.Abstractions.AbstractPanel
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _caption;
        [SerializeField] private Text _description;
        [SerializeField] private UICraftResource[] _resources;
        [SerializeField] private UICraftButton _craftButton;
        [SerializeField] private InteractableInterface.StandartView.InteractableComponent _interactable;
        [SerializeField] private GameObject _levelPanel;
        [SerializeField] private Text _level;

        [SerializeField] private Animator _createdAnim;
        [SerializeField] private Text _created;
        [SerializeField] private Text _toolExistLabel;
        [SerializeField] private Survival.Widgets.UI.Button.UISimpleButton _inventoryButton;

        [Inject] private Items _db;
        [Inject] private LocalizationManager _localization;
        [Inject] private DiContainer _container;

        /// <summary>
        /// Caches the description component of each resource row in Awake, so SetInfo can update it
        /// without calling GetComponent.
        /// </summary>
        protected Dictionary<UICraftResource, ItemObjectFindDescription> _descriptions = new Dictionary<UICraftResource, ItemObjectFindDescription>();
        private Func<bool> _onCraft;
        private Action _onRefresh;
        private Action _onCraftStart;

        private bool _isAnim;
        
        private void Awake()
        {
            foreach (var resource in _resources)
            {
               _descriptions[resource] = resource.gameObject.GetComponent<ItemObjectFindDescription>();
            }
        }

        public void Listen(Action onCraftStart, Func<bool> onCraft, Action onInventory,Action onRefresh)
        {
            _onCraftStart = onCraftStart;
            _onCraft = onCraft;
            // The button gets the start callback and OnCraft rather than the raw onCraft, so the
            // busy check and the animation run on every press.
            _craftButton.Listen(_onCraftStart, OnCraft);
            _inventoryButton.Listen(onInventory);
            _onRefresh = onRefresh;
        }

        public override void Unlisten()
        {
            _craftButton.Unlisten();
            _inventoryButton.Unlisten();
            _onCraft = null;
            // Refresh runs once on unlisten before the callback is dropped; this requires Listen
            // to have set it.
            _onRefresh();
            _onRefresh = null;
            // Cleared so that a later SetInfo can write the created label again, even if the
            // coroutine was cut off.
            _isAnim = false;
        }

        public void SetLabel(bool cond)
        {
            _toolExistLabel.gameObject.SetActive(cond);
        }

        private void OnCraft()
        {
            // Presses are ignored while the craft button is still playing.
            if (_craftButton.Playing)
            {
                return;
            }

            // A false result means nothing was crafted, so there is no animation and no refresh.
            if (!_onCraft())
            {
                return;
            }
            
            _createdAnim.SetTrigger("Action");
            
            // Unity cannot start a coroutine on an inactive object, so when the panel is hidden
            // the delayed refresh is skipped.
            if (gameObject.activeSelf)
                StartCoroutine(WaitForEndOfAnim());
        }

        private IEnumerator WaitForEndOfAnim()
        {
            _isAnim = true;
            // Waits for the length of whatever state animator layer 0 is in when the coroutine
            // starts.
            yield return new WaitForSeconds(_createdAnim.GetCurrentAnimatorStateInfo(0).length);
            _isAnim = false;
            _onRefresh();
        }

        public void SetLevel(int level)
        {
            _craftButton.Deactivate();
            _levelPanel.Activate();
            GameObjectHelpers.Deactivate(_inventoryButton);
            // The localized text is a format string that takes the level as argument 0.
            _level.text = string.Format(_localization.Get("Crafting","Level"), level);
        }

        public void SetInventoryButton()
        {
            _craftButton.Deactivate();
            _levelPanel.Deactivate();
            GameObjectHelpers.Activate(_inventoryButton);
        }

        public void SetCraft(bool active)
        {
            _craftButton.Activate();
            _levelPanel.Deactivate();
            GameObjectHelpers.Deactivate(_inventoryButton);
            
            if(active)
                _craftButton.Activate();
            else
                _craftButton.Deactivate();

            // The interactable reacts only while crafting is possible.
            _interactable.enabled = active;
        }

        public void SetInfo(string header, string description, string icon, Icon[] resources)
        {
            // While the created animation plays, the label keeps the previous text.
            if (!_isAnim)
            {
                SetCreated($"+1 {header}");
            }

            _caption.text = header;
            _description.text = description;
            _icon.SetSprite(icon);

            // index walks the resources argument separately from i and advances only for rows that
            // exist, so resources needs one entry per existing row.
            int index = 0;

            for (int i = 0; i < _resources.Length; i++)
            {
                if (_resources[i] != null)
                {
                    var r = resources[index];
                    // A null entry shows the row as empty and clears its description.
                    if (r != null)
                    {
                        _resources[i].Set(r.Sprite, r.Background, r.Require, r.Total);
                        _descriptions[_resources[i]].SetItem(r.Name, r.Sprite);
                    }
                    else
                    {
                        _resources[i].ShowEmpty();
                        _descriptions[_resources[i]].SetItem(null);
                    }
                   
                    index++;
                }
                else
                {
                    _resources[i].ShowEmpty();
                    _descriptions[_resources[i]].SetItem(null);
                }
            }
        }

        public void SetCreated(string text) => _created.text = text;

        /// <summary>
        /// Only the rows are emptied; the description components keep their last item.
        /// </summary>
        public void Deselect()
        {
            _icon.enabled = false;
            _caption.text = string.Empty;
            _description.text = string.Empty;

            foreach (var resource in _resources)
            {
                resource.ShowEmpty();
            }
        }

        /// <summary>
        /// Data for one resource row; Require and Total are passed to the row in that order.
        /// </summary>
        public class Icon
        {
            public string Sprite;
            public string Background;
            public string Name;
            public int Total;
            public int Require;
        }
    }
}
