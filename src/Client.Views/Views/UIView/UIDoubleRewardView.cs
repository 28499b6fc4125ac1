/*
 * Double-reward window: shows the same storage in every drag container, swaps each cell's
 * description component for a find-description one, and binds a video button and any number of
 * close buttons.
 */
using System;
using Acme.Gui.Abstractions;
using Containers;
using InteractableDescription.Views;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;

namespace Survival.Views.UIView
{
    public class UIDoubleRewardView : AbstractWindowPrefab
    {
        [SerializeField] private UIDragContainerDisplay[] _containers;
        [SerializeField] private UISimpleButton[] _closeButtons;
        [SerializeField] private UISimpleButton _videoButton;
        [Zenject.Inject] private Zenject.DiContainer _di;

        public void Listen(Action onVideo, Action onClose)
        {
            _videoButton.Listen(onVideo);
            // All close buttons share the one onClose callback.
            foreach (var button in _closeButtons)
                button.Listen(onClose);
        }

        public void ShowVideoButton(bool show)
        {
            Debug.Log("Survival.Views.UIView-----UIDoubleRewardView=======>  ");
            _videoButton.gameObject.SetActive(false);
        }

        public override void Unlisten()
        {
            _videoButton.Unlisten();
            foreach (var button in _closeButtons)
                button.Unlisten();
        }

        public void SetInventory(IStorage storage)
        {
            foreach (var container in _containers)
            {
                // Each container is given the same storage, so every container mirrors it cell by
                // cell.
                container.Initialize(storage);

                // Cells are read by storage index, so each container needs at least
                // storage.Cells.Length cells.
                for (var i = 0; i < storage.Cells.Length; i++)
                {
                    var cell = container.Cells[i];
                    // The usual description is disabled rather than removed, and a new
                    // ItemObjectFindDescription takes the cell's item; DiContainer.Inject then
                    // fills its injected members, since AddComponent creates it outside Zenject.
                    cell.gameObject.GetComponent<ItemObjectDescription>().enabled = false;
                    var description = cell.gameObject.AddComponent<ItemObjectFindDescription>();
                    description.SetItem(storage.Cells[i].Thing);
                    _di.Inject(description);
                }
            }
        }

        public void FillContainers(global::Containers.Models.Storage storage)
        {
            // Copies each storage cell into the matching cell of every container.
            var cells = storage.Cells;
            foreach (var container in _containers)
            {
                for (var i = 0; i < cells.Length; i++)
                {
                    container.Cells[i].Set(cells[i]);
                }
            }
        }

        public void ClearContainers()
        {
            foreach (var container in _containers)
            {
                // Clears every cell of each container, including any beyond the storage size.
                foreach (var cell in container.Cells)
                {
                    cell.Clear();
                }
            }
        }

        public void Refresh()
        {
            foreach (var container in _containers)
            {
                container.Refresh();
            }
        }
    }
}
