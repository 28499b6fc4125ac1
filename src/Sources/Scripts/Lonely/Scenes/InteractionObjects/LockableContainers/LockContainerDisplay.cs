/*
 * Shows a storage as a row of UICellForLock cells under this transform, each paired with an
 * ItemObjectDescription added when the cell is created. Initialize builds one active cell per
 * storage slot, reusing inactive cells before instantiating new ones from the prefab. Refresh
 * copies each storage cell's thing, quantity, background and selection into the cell at the same
 * index. Listen hands every cell its index, the shared callbacks and the storage.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Helpers;
using Containers;
using InteractableDescription.Views;
using Survival.Widgets;
using UnityEngine;
using Zenject;

namespace InteractionObjects.LongUnlock
{
    public class LockContainerDisplay : MonoBehaviour
    {
        [SerializeField] private UICellForLock _prefab;

        private IStorage _storage;
        /// <summary>
        /// Cells and _descriptions grow together in Create, so the same index addresses a cell and
        /// its description.
        /// </summary>
        public readonly List<UICellForLock> Cells = new List<UICellForLock>();
        private List<ItemObjectDescription> _descriptions = new List<ItemObjectDescription>();

        [Inject] private DiContainer _di;

        private Transform _container;

        public void Initialize(IStorage storage)
        {
            // A null storage leaves the display unbuilt and keeps the previous storage.
            if (storage == null)
                return;
            _storage = storage;
            _container = this.transform;
            Build(storage.Length);
        }

        private void Build(int count)
        {
            foreach (var cell in Cells)
                cell.Deactivate();
            for (var i = 0; i < count; i++)
            {
                var cell = Get();
                cell.Clear();
                cell.Activate();
            }
        }

        private UICellForLock Get()
        {
            // Returns the first cell whose GameObject is inactive, or a new one when all cells are
            // in use.
            return Cells.FirstOrDefault(x => !x.gameObject.activeSelf) ?? Create();
        }

        private UICellForLock Create()
        {
            if (_prefab == null)
            {
                // Without a prefab, builds a dotted path of object names from this object upward
                // for the error message, then returns null.
                var g = gameObject;
                var result = "";
                do
                {
                    result = $"{g.name}.{result}";
                    g = g.transform.parent.gameObject;
                } while (g.transform.parent != null);
                Debug.LogErrorFormat("[{0}] on {1} UIDragItemCell prefab in null", GetType(), result);
                return null;
            }

            var cell = Instantiate(_prefab, _container, false);
            var description = cell.gameObject.AddComponent<ItemObjectDescription>();
            _descriptions.Add(description);
            // Injection runs on the new cell's GameObject so its components receive their
            // dependencies.
            _di.InjectGameObject(cell.gameObject);
            Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// Loops over the storage slots and indexes Cells and _descriptions directly, so Initialize
        /// must have built at least that many cells. An empty slot clears the icon, background and
        /// description.
        /// </summary>
        public void Refresh()
        {
            for (var i = 0; i < _storage.Cells.Length; i++)
            {
                var cell = _storage.Cells[i];
                if (cell.Thing == null)
                {
                    Cells[i].Clear();
                    Cells[i].ClearBackground();
                    _descriptions[i].SetItem(null);
                    continue;
                }

                if (Cells[i] == null)
                    continue;

                _descriptions[i].SetItem(cell.Thing);
                Cells[i].Set(cell);
                Cells[i].SetBackground(cell.Thing.BackgroundIcon);
                if (cell.Selected)
                    Cells[i].Select();
                else Cells[i].Deselect();
            }
        }

        /// <summary>
        /// Must run after Initialize, because each cell receives the stored _storage, which its
        /// click and drag callbacks report back.
        /// </summary>
        public void Listen(System.Action<int, IStorage> onClick, System.Action<int, IStorage> onDrag, UIDragItem dragItem)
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
                    cell.Unlisten();
            }
        }
    }
}
