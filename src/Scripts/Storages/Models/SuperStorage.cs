/*
 * Presents several storages as one. Cells is a flat array of the member storages' own cell objects
 * in the order the members were added, so changing a cell here changes it in its owning storage.
 * Find, Clear, Listen, Unlisten and Fire forward to the members, and Length sums their lengths.
 * Listen only reaches members already added, so a storage added later does not receive earlier
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Things.Models;

namespace Containers.Models
{
    /// <summary>
    /// Temporary store all cells of containers located in <see cref="PlayerInventory" />.
    /// </summary>
    public class SuperStorage : IStorage
    {
        readonly List<IStorage> _containers = new List<IStorage>();
        readonly List<Action>   _listeners  = new List<Action>();

        public SuperStorage(string uid)
        {
            Uid = uid;
        }

        public string Uid { get; private set; }

        public Cell[] Cells { get; private set; }

        public Cell Selected {
            get {
                // The first member that has a selected cell decides the result.
                return _containers
                       .Where(container => container.Selected != null)
                       .Select(container => container.Selected)
                       .FirstOrDefault();
            }
            
        }

        public int Length {
            get { return _containers.Sum(container => container.Length); }
        }

        public List<IStorage> Containers {
            get { return _containers; }
        }

        public void Add(IStorage storage)
        {
            // Rejects itself and any other SuperStorage, so members are always ordinary storages.
            if (storage == this) {
                throw new Exception("Circular dependency.");
            }

            if (storage is SuperStorage) {
                throw new Exception("Do not put any SuperContainer into SuperContainers!");
            }

            _containers.Add(storage);

            // With one member, Cells is that storage's own array. After more members are added, a
            // combined array is rebuilt; members of 4 and 6 cells give 10, with indices 4–9 coming
            // from the second.
            if (Cells == null) {
                Cells = _containers[0].Cells;
            } else {
                Cells = new Cell[Length];
                int index = 0;

                foreach (IStorage container in _containers) {
                    foreach (Cell cell in container.Cells) {
                        Cells[index] = cell;
                        index++;
                    }
                }
            }
        }

        public Cell Find(ThingType kind)
        {
            return _containers
                   .Select(container => container.Find(kind))
                   .FirstOrDefault(cell => cell != null);
        }

        public ThingType[] GetThingTypes()
        {
            var types = new List<ThingType>();

            foreach (IStorage container in _containers) {
                
                // Skips empty cells and items whose uid is "None". Duplicates are kept, one entry
                // per cell.
                var ids = container.Cells.Where(cell => cell.Thing != null && cell.Thing.Uid.Uid != "None")
                               .Select(cell => cell.Thing.Uid);
                
                types.AddRange(ids);
            }
            
            return types.ToArray();
        }

        public void Clear(bool hardReset = false)
        {
            foreach (IStorage container in _containers) {
                container.Clear(hardReset);
            }
        }

        public void Listen(Action callback)
        {
            foreach (IStorage container in _containers) {
                container.Listen(callback);
            }
        }

        public void Unlisten(Action callback)
        {
            foreach (IStorage container in _containers) {
                container.Unlisten(callback);
            }
        }

        public void Fire()
        {
            foreach (IStorage container in _containers) {
                container.Fire();
            }
        }

        public void Resize(int delta)
        {
            // Rebuilds the flat array from the members' current lengths and cells, so Cells
            // matches again after a member storage resizes.
            int len = 0;
            
            foreach (IStorage storage in _containers) {
                len += storage.Length;
            }
            
            Cells = new Cell[len];
            int index = 0;

            foreach (IStorage container in _containers) {
                foreach (Cell cell in container.Cells) {
                    Cells[index] = cell;
                    index++;
                }
            }
        }
    }
}
