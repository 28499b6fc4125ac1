/*
 * Unity UI panel for a long unlock. Listen fills the header, description and button label from
 * text keys, sets the icon, and wires the click and inventory callbacks into the button and the
 * lock container display. Set binds a storage to that container and adds one
 * ItemObjectFindDescription component per cell, injected through the DI container.
 * RefreshDescription later updates those components in place while the cell count still matches.
 * SetButton switches the button and a grey overlay in opposite directions.
 */
namespace InteractionObjects.LongUnlock
{
    using Acme.Gui.Abstractions;
    using Containers;
    using DefaultNamespace;
    using InteractableDescription.Views;
    using JetBrains.Annotations;
    using Survival.Widgets;
    using Survival.Widgets.UI.Button;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class UILongUnlockPanel :AbstractPanel
    {
        [SerializeField] private Image _image;

        [SerializeField] private Text _header;

        [SerializeField] private Text _descriprion;

        [SerializeField] private Text _buttonText;

        [SerializeField] private Image _grey;

        [SerializeField] private UISimpleButton _button;

        [SerializeField] private LockContainerDisplay _container;

        [Inject] private DiContainer _di;

        [Inject] private UIDragItem _dragItem;

        /// <summary>
        /// One description component per storage cell, kept in cell order. It stays null until the
        /// first Set call, so RefreshDescription does nothing before then.
        /// </summary>
        private System.Collections.Generic.List<ItemObjectFindDescription> _descriptions;

        public void Listen([CanBeNull]System.Action onClick, LongUnlockData.TextKeys texts, System.Action<int, IStorage> onInventory, System.Action<int, IStorage> onInventoryDrag, string icon)
        {
            _button.Listen(onClick);
            _header.text = texts.Header;
            _descriprion.text = texts.Description;
            _buttonText.text = texts.Button;
            Other.UISupport.UISupport.SetSprite(_image, icon);
			_container.Listen(onInventory, onInventoryDrag, _dragItem);
        }
        
        public void Set(IStorage storage)
        {
            _container.Initialize(storage);
         
            // Components from an earlier Set are destroyed before new ones are added, so repeated
            // calls don't stack several descriptions on the same cell.
            if (_descriptions != null)
            {
                ClearDescriptions();
            }
            else
            {
                _descriptions = new System.Collections.Generic.List<ItemObjectFindDescription>();
            }
            
            for (int i = 0; i < storage.Cells.Length; i++)
            {
                // Index i pairs storage cell i with view cell i, so the display must have at least
                // as many cell views as the storage after Initialize.
                ItemObjectFindDescription description = _container.Cells[i].gameObject.AddComponent<ItemObjectFindDescription>();
                _descriptions.Add(description);
                // Injection runs before SetItem, so the component's injected members are already
                // set when it receives the item.
                _di.Inject(description);
                description.SetItem(storage.Cells[i].Thing);
            }
        }

        public void SetButton(bool enable)
        {
            _button.enabled = enable;
            // The grey overlay is visible exactly when the button is disabled.
            _grey.enabled = !enable;
        }

        public override void Unlisten()
        {
            _button.Unlisten();
            
            base.Unlisten();
        }

        public void RefreshDescription(IStorage storage)
        {
            // Returns early when Set hasn't run yet or the cell count has changed since then. For
            // example, 3 descriptions against a 4-cell storage would otherwise index past the end
            // of the list.
            if (_descriptions == null || _descriptions.Count != storage.Cells.Length)
                return;
            
            for (int i = 0; i < storage.Cells.Length; i++)
            {
               _descriptions[i].SetItem(storage.Cells[i].Thing);
            }
        }
        
        public void Refresh()
        {
            _container.Refresh();
        }

        private void ClearDescriptions()
        {
            for (int i = 0; i < _descriptions.Count; i++)
            {
                Destroy(_descriptions[i]);
            }
            
            Resources.UnloadUnusedAssets();
            
            _descriptions.Clear();
        }
    }
}
