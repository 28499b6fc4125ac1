/*
 * Keeps a pool of cell views under this object's transform, sized to match a storage's length.
 * Initialize deactivates every pooled cell, then reactivates inactive cells in list order,
 * creating and injecting new prefab copies only when the pool runs out. The Nth active cell
 * therefore sits at Cells[N], which is the index Refresh writes to. Initialize must run before
 * Create or Refresh, since it sets the parent transform.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Helpers;
using Containers;
using Containers.Models;
using UnityEngine;
using Zenject;

namespace DropContainers.Panels
{
    public class UIDropContainerDisplay : MonoBehaviour
    {
        public readonly List<UIDropContainerCell> Cells = new List<UIDropContainerCell>();

        [SerializeField] private UIDropContainerCell _prefab;

        [Inject] private DiContainer _di;

        private Transform _container;

        public void Initialize(IStorage storage)
        {
            _container = transform;

            Build(storage.Length);
        }

        private void Build(int count)
        {
            foreach (var cell in Cells)
            {
                cell.Deactivate();
            }

            for (int i = 0; i < count; i++)
            {
                // After every cell was deactivated above, Get hands out the pooled cells in list
                // order, so storage slot i maps to Cells[i].
                var cell = Get();
                cell.Clear();

                cell.Activate();
            }
        }

        private UIDropContainerCell Get()
        {
            // Only when no pooled cell is inactive does a new one get built. For example, a pool
            // of 4 cells and a count of 6 reuses all four and then creates two.
            return Cells.FirstOrDefault(x => !x.gameObject.activeSelf) ?? Create();
        }

        private UIDropContainerCell Create()
        {
            var cell = Instantiate(_prefab, _container, false);
            // Injection runs on the whole new object so the cell's injected fields are filled
            // before it is used.
            _di.InjectGameObject(cell.gameObject);
            Cells.Add(cell);

            return cell;
        }
        
        /// <summary>
        /// The number must be a valid index into Cells; cells left over from a larger earlier build
        /// are still indexable while deactivated.
        /// </summary>
        public void Refresh(int number, Cell cell, string name, Color color)
        {
            Cells[number].Set(cell, name, color);
        }
    }
}
