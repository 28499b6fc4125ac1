/*
 * Panel for an opened container, built on a drag-capable inventory display. Set builds the cells,
 * picks the grid column count and attaches one description component to each cell. Listen wires
 * the button callbacks and chooses the label and description keys. SetDoubleCost switches the
 * double button between its video and currency looks. RefreshDescription only updates items when
 * Set ran earlier for a storage of the same size.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Localization;
using Acme.Localization.Components;
using Containers;
using DefaultNamespace;
using ModestTree;
using Other.UISupport;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIPanels
{
    public class UIDropContainerPanel : AbstractPanel
    {
        [SerializeField] private Text _header;
        [SerializeField] private TextLocalization _button;
        [SerializeField] private TextLocalization _description;
        [SerializeField] private UIDragContainerDisplay _inventory;
        [SerializeField] private Survival.Widgets.UI.Button.UISimpleButton _onTakeAll;
        [SerializeField] private Image _image;
        [SerializeField] private Image _smallImage;
        
        [Header("Кнопка удвоения")]
        [SerializeField] private Survival.Widgets.UI.Button.UISimpleButton _onDouble;
        [SerializeField] private GameObject _forVideoDouble;
        [SerializeField] private GameObject _forDublonsDouble;
        [SerializeField] private Text _costDouble;

        [Inject] private DiContainer _di;
        [Inject] private AdvertiseShow _advertise;
        
        /// <summary>
        /// Holds one description component per cell, in cell order. It stays null until the first
        /// Set call.
        /// </summary>
        private List<InteractableDescription.Views.ItemObjectFindDescription> _descriptions;
        
        public void Set(IStorage storage)
        {
            _inventory.Initialize(storage);

            var gridLayoutGroup = _inventory.GetComponent<GridLayoutGroup>();
            // Five or six cells use 3 columns, giving at most two rows. Every other size uses 4,
            // so for example 8 cells give two rows of 4.
            if (storage.Cells.Length == 5 || storage.Cells.Length == 6)
            {
                gridLayoutGroup.constraintCount = 3;
            }
            else
            {
                gridLayoutGroup.constraintCount = 4;
            }

            
            // Components added by an earlier Set are destroyed first, since the display reuses the
            // same cell objects and would otherwise collect extra descriptions.
            if (_descriptions != null)
            {
                ClearDescriptions();
            }
            else
            {
                _descriptions = new List<InteractableDescription.Views.ItemObjectFindDescription>();
            }
            
            for (int i = 0; i < storage.Cells.Length; i++)
            {
                // This relies on Initialize having produced at least storage.Cells.Length cells in
                // _inventory.Cells.
                var description = _inventory.Cells[i].gameObject.AddComponent<InteractableDescription.Views.ItemObjectFindDescription>();
                _descriptions.Add(description);
                // Injection comes before SetItem so the description's dependencies are in place
                // when it receives the item.
                _di.Inject(description);
                description.SetItem(storage.Cells[i].Thing);
            }
        }

        public void RefreshDescription(IStorage storage)
        {
            // Skips the update when Set has not run yet or when the storage size differs from the
            // one the descriptions were built for, because the indexes would not line up.
            if(_descriptions == null || _descriptions.Count != storage.Cells.Length)
                return;
            
            for (int i = 0; i < storage.Cells.Length; i++)
            {
                _descriptions[i].SetItem(storage.Cells[i].Thing);
            }
        }

        private void ClearDescriptions()
        {
            for (int i = 0; i < _descriptions.Count; i++)
            {
                // Unity's Destroy removes only the component, not the cell object.
                Destroy(_descriptions[i]);
            }
            
            _descriptions.Clear();
        }

        public override void Unlisten()
        {
            _onTakeAll.Unlisten();
            _onDouble.Unlisten();
            _inventory.Unlisten();
        }

        public void Listen(
            string header, 
            Sprite sprite, 
            Action onTakeAll, Action onDouble,
            Action<int, IStorage> onInventory, 
            Action<int, IStorage> onInventoryDrag,
            UIDragItem dragItem,
            string button = "", string description = "")
        {
            _inventory.Listen(onInventory, onInventoryDrag, dragItem);

            // A non-empty button key reads its label from the "Buttons" table. Otherwise the
            // collect-all label is used.
            if (!button.IsEmpty())
            {
                _button.Set("Buttons", button);
                _description.Set("Interface", "ContainerOpened.Description4");
            }
            else
            {
                _button.Set("Station", "Chest.CollectAll");
                _description.Set("Interface", "ContainerOpened.Description");
            }
            // The description key is chosen again here and set at 233, so that call decides the
            // final text. A non-empty description argument replaces the key.
            var text = button.IsEmpty() ? "ContainerOpened.Description" : "ContainerOpened.Description4";
            if(!description.IsEmpty())
                text = description;
            _description.Set("Interface", text);
            
            // The image keeps its aspect ratio only in the default collect-all mode.
            _image.preserveAspect = button.IsEmpty();
            _onTakeAll.Listen(onTakeAll);
            _onDouble.Listen(onDouble);
            _header.text = header;
            _image.sprite = sprite;
            _smallImage.gameObject.SetActive(false);
            // A null sprite gets alpha 0, so the empty Image does not draw as a white box.
            _image.color = sprite == null ? new Color(1, 1, 1, 0) : new Color(1, 1, 1, 1);
        }

        public void Refresh()
        {
            _inventory.Refresh();
        }

        public void ShowVideoButton(bool cond)
        {
            _onDouble.gameObject.SetActive(cond);
        }

        public void SetSmallImage(string sprite)
        {
            UISupport.SetSprite(_smallImage, sprite);
            _smallImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// A negative cost hides the double button completely. A cost of 0 shows the video look.
        /// Any positive cost shows the currency look with its number, so 20 displays "20".
        /// </summary>
        public void SetDoubleCost(int cost)
        {
            if (cost < 0)
            {
                _onDouble.gameObject.SetActive(false);
                return;
            }
            
            _forVideoDouble.SetActive(cost == 0);
            _forDublonsDouble.SetActive(cost != 0);
            _costDouble.gameObject.SetActive(cost != 0);
            _costDouble.text = cost.ToString();
        }
    }
}
