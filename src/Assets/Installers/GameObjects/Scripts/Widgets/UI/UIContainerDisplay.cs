/*
 * Draws the cells of a storage as a pool of item-cell widgets under this object. Initialize sizes
 * the pool to the storage. Refresh copies each storage cell's thing and selection into the widget
 * at the same index, and Listen reports clicks by that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Helpers;
using Containers;
using Containers.Models;
using UnityEngine;
using Zenject;

namespace Survival.Widgets
{
    public class UIContainerDisplay : MonoBehaviour
    {
        [SerializeField]
        private UIItemCell _prefab;
        private IStorage _storage;
        [Inject]
        private DiContainer _di;
        public readonly List<UIItemCell> _cells = new List<UIItemCell>();
        private Transform _container;

        public void Initialize(IStorage storage)
        {
            _storage = storage;
            _container = transform;

            Build(storage.Length);
        }

        private void Build(int count)
        {
            // All cells are hidden first, so Get hands them back in list order. For example, with
            // six pooled cells a storage of 4 reuses the first four and leaves two hidden, and a
            // storage of 8 reuses all six and creates two.
            foreach(UIItemCell ch in _cells)
            {
                ch.Deactivate();
            }

            for (int i = 0; i < count; i++)
            {
                UIItemCell cell = Get();
                cell.Clear();
                cell.Activate();
            }
        }

        private UIItemCell Get()
        {
            return _cells.FirstOrDefault(x => !x.gameObject.activeSelf) ?? Create();
        }

        private UIItemCell Create()
        {
            UIItemCell slot = Instantiate(_prefab, _container, false).GetComponent<UIItemCell>();
            // The new instance is injected by the container before use and then appended, so its
            // list index matches its slot.
            _di.InjectGameObject(slot.gameObject);

            _cells.Add(slot);

            return slot;
        }

        public void Refresh()
        {
            for (var i = 0; i < _storage.Cells.Length; i++)
            {
                Cell instance = _storage.Cells[i];
                // Relies on the pool holding at least as many cells as the storage, which
                // Initialize ensures for the same storage.
                UIItemCell cell = _cells[i];

                if(cell == null) continue;

                if (instance.Thing == null) {
                    cell.Clear();
                    cell.Deselect();
                }
                else {
                    cell.Set(instance);

                    if (instance.Selected) cell.Select();
                    else cell.Deselect();
                }
            }
        }

        public void Listen(Action<int> onClick)
        {
            for(int i = 0; i < _cells.Count; i++)
            {
                // Every pooled cell is registered, including hidden ones beyond the storage size.
                _cells[i].Listen(i, onClick);
            }
        }

        public void Unlisten()
        {
            foreach (var cell in _cells) cell.Unlisten();
        }
    }
}
