/*
 * Displays a storage as a pool of draggable cell widgets. Initialize records the storage, and
 * Build activates the requested number of cells, reusing inactive ones before instantiating the
 * prefab. Each new cell gets an item description component and dependency injection. Refresh
 * copies each storage cell's item, background and selection into the widget at the same index.
 * Listen gives every pooled cell its index, the callbacks and the storage. Initialize must run
 * before Refresh or Listen, since both read the stored storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Helpers;
using Containers;
using Survival.Widgets.UI.Cells_Controllers;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Widgets
{
    public class UIDragContainerDisplay : MonoBehaviour
    {
        [SerializeField] private UIDragItemCell _prefab;

        private IStorage _storage;

        [Inject] private DiContainer _di;

        private Transform _container;

        /// <summary>
        /// Pool of every cell created or adopted, whether active or inactive.
        /// </summary>
        public readonly List<UIDragItemCell> Cells = new System.Collections.Generic.List<UIDragItemCell>();

        /// <summary>
        /// Holds one description component per pooled cell, added in the same order as Cells, so
        /// Refresh indexes both lists with the same i.
        /// </summary>
        private List<InteractableDescription.Views.ItemObjectDescription> _descriptions = new List<InteractableDescription.Views.ItemObjectDescription>();
        
        public void Initialize(IStorage storage)
        {
            Initialize(storage, storage.Length);
        }

        public void Initialize(IStorage storage, int length)
        {
            // A null storage leaves the previous storage and cells untouched.
            if (storage == null)
            {
                return;
            }

            _storage = storage;
            _container = transform;
            Build(length);
        }

        private void Build(int count)
        {
            Debug.Log($"{nameof(Survival)}.{nameof(Widgets)}.{nameof(UIDragContainerDisplay)}.{nameof(Build)}==========>  {count}");
            // Every pooled cell is hidden first, then the first count inactive cells are
            // reactivated in list order. A smaller count leaves the extra cells hidden; for
            // example, 8 pooled cells with count 5 shows cells 0 to 4.
            foreach (var cell in Cells)
            {
                GameObjectHelpers.Deactivate(cell);
            }

            for (int i = 0; i < count; i++)
            {
                var cell = Get();
                cell.Clear();
                GameObjectHelpers.Activate(cell);
            }
        }

        private UIDragItemCell Get()
        {
            // A new cell is created only when every pooled cell is already active.
            return Cells.FirstOrDefault(x => x.gameObject.activeSelf == false) ?? Create();
        }

        public void AddCell(UIDragItemCell existingCell)
        {
            // The passed cell is adopted only if no pooled cell is inactive. Otherwise an inactive
            // pooled cell is reactivated and existingCell is left out of the pool.
            var cell = Cells.FirstOrDefault(x => x.gameObject.activeSelf == false) ?? CreateExisting(existingCell);
            cell.Clear();
            GameObjectHelpers.Activate(cell);
        }

        private UIDragItemCell CreateExisting(UIDragItemCell existingCell)
        {
            var int_effect = existingCell.gameObject.AddComponent<InteractableDescription.Views.ItemObjectDescription>(); 
            _descriptions.Add(int_effect);
            _di.InjectGameObject(existingCell.gameObject);
            Cells.Add(existingCell);
            return existingCell;
        }

        private UIDragItemCell Create()
        {
            if (_prefab == null)
            {
                var current = gameObject;
                var name = string.Empty;

                // Builds a dotted path of object names, from this object up to just below the
                // root, for the error message.
                do
                {
                    name = $"{current.name}.{name}";
                    current = current.transform.parent.gameObject;
                } while (current.transform.parent != null);

                Debug.LogErrorFormat($"[{{0}}] on {{1}} {nameof(UIDragItemCell)} prefab in null", GetType(), name);
                return null;
            }
            
            // Parents the new cell under the transform recorded by Initialize, keeping the
            // prefab's local position rather than its world position.
            var cell = Instantiate(_prefab, _container, false);
            var int_effect = cell.gameObject.AddComponent<InteractableDescription.Views.ItemObjectDescription>(); 
            _descriptions.Add(int_effect);
            _di.InjectGameObject(cell.gameObject);
            Cells.Add(cell);
            return cell;
        }

        public void Refresh()
        {
            for (int i = 0; i < _storage.Cells.Length; i++)
            {
                // If the storage has more cells than the pool, it logs the first missing index and
                // stops instead of skipping ahead.
                if (i >= Cells.Count)
                {
                    Debug.LogError($"[{nameof(UIDragContainerDisplay)}] i = {i} >= Cells.Count = {Cells.Count}");
                    return;
                }

                var cell = _storage.Cells[i];

                // Empty slots clear the icon, background and description. Filled slots show the
                // item, its background icon and its selection state.
                if (cell.Thing == null)
                {
                    Cells[i].Clear();
                    Cells[i].ClearBackground();
                    _descriptions[i].SetItem(null);
                }
                else
                {
                    if (Cells[i] == null)
                    {
                        continue;
                    }

                    _descriptions[i].SetItem(cell.Thing);
                    Cells[i].Set(cell);
                    Cells[i].SetBackground(cell.Thing.BackgroundIcon);
                    if (cell.Selected)
                    {
                        Cells[i].Select();
                    }
                    else
                    {
                        Cells[i].Deselect();
                    }
                }
            }
        }

        public void Listen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag, UIDragItem dragItem)
        {
            for (int i = 0; i < Cells.Count; i++)
            {
                var index = i;
                Cells[index].Listen(index, onClick, onDrag, dragItem, _storage);
            }
        }

        public void Unlisten()
        {
            foreach (var cell in Cells)
            {
                if (cell != null)
                {
                    cell.Unlisten();
                }
            }
        }
    }
}
