/*
 * Unity panel for the exchange window, with a drop-container display of required items, a header,
 * localized description texts and a take-all button. Set binds a storage to the display and gives
 * each cell an ItemObjectFindDescription, reusing one already present on the cell. Listen picks
 * the button and description texts depending on whether a button key was supplied.
 */
namespace InteractionObjects.Windows.View
{
    using System;
    using Acme.Gui.Abstractions;
    using Acme.Localization.Components;
    using Containers;
    using Containers.Models;
    using DropContainers.Panels;
    using InteractableDescription.Views;
    using Survival.Widgets.UI.Button;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class UIUnknownContainer : AbstractPanel
    {
        [SerializeField] private Text _header;

        [SerializeField] private UIDropContainerDisplay _required;

        [SerializeField] private TextLocalization _description;

        [SerializeField] private TextLocalization _descriptionRequired;

        [SerializeField] private TextLocalization _button;

        [SerializeField] private UISimpleButton _onTakeAll;

        [Inject] private DiContainer _di;

        [Inject] private DefaultNamespace.AdvertiseShow _advertise;

        public void Set(IStorage required)
        {
            Set(required, _required);
        }

        private void Set(IStorage storage, UIDropContainerDisplay container)
        {
            container.Initialize(storage);

            for (int i = 0; i < storage.Cells.Length; i++)
            {
                var uIDropContainerCell = container.Cells[i];
                // An existing component is reused, so repeated Set calls don't add a second
                // description to a cell; only newly added components are injected.
                var description = uIDropContainerCell.gameObject.GetComponent<ItemObjectFindDescription>();

                if (description == null)
                {
                    description = uIDropContainerCell.gameObject.AddComponent<ItemObjectFindDescription>();
                    _di.Inject(description);
                }

                description.SetItem(storage.Cells[i].Thing);
            }
        }

        public override void Unlisten()
        {
            _onTakeAll.Unlisten();
        }

        public void Listen(string header, string description, Action onTakeAll, string button = "")
        {
            // A null, empty or whitespace-only key falls back to the generic collect-all label and
            // its description.
            bool isButtonValid = !string.IsNullOrWhiteSpace(button);

            if (isButtonValid)
            {
                // A supplied key is looked up in the Buttons group and paired with the
                // Description4 text.
                _button.Set("Buttons", button);
                _descriptionRequired.Set("Interface", "ContainerOpened.Description4");
            }
            else
            {
                _button.Set("Station", "Chest.CollectAll");
                _descriptionRequired.Set("Interface", "ContainerOpened.Description");
            }
            
            _onTakeAll.Listen(onTakeAll);
            _header.text = header;
            // The description argument is used as the localization group, with "Description" as
            // the key.
            _description.Set(description, "Description");
        }

        /// <summary>
        /// Forwards one required cell's name and tint to the display, by index.
        /// </summary>
        public void RefreshRequired(int number, Cell cell, string name, Color color)
        {
            _required.Refresh(number, cell, name, color);
        }
    }
}
