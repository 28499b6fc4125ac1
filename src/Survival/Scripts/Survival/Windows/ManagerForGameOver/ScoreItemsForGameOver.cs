/*
 * Counts the items that game over affects and stores the counts for later screens. It covers
 * destructible, non-special items in the player's inventory, the same items in every "ChestNormal"
 * station, and the quantity in the first five filled backpack cells. The counts go to the data
 * service under SAVED_ITEMS_QUANTITY, followed by an explicit save. Other methods clear the
 * inventory, the chest contents, or everything in the inventory past the belt and the first five
 * backpack cells.
 */
using System;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using Survival.Controllers;

namespace DefaultNamespace.Survival.GameOver
{
    public class ScoreItemsForGameOver
    {
        /// <summary>
        /// Counts written by ScoreQuantity; it is serialisable so the data service can store it.
        /// </summary>
        [Serializable] 
        public class ItemsForGameOver
        {
            public int InInventory;
            public int InChest;
            public int InInventory5Cells;
        }

        public const string SAVED_ITEMS_QUANTITY = "saved.items.quantity.for.game.over";

        private readonly StackContainer _inventory;
        private readonly IDataService _dataService;
        private readonly StationManager _stationManager;

        public ScoreItemsForGameOver(StackContainer inventory, IDataService dataService, StationManager stationManager)
        {
            _inventory = inventory;
            _dataService = dataService;
            _stationManager = stationManager;
        }
        
        public void ScoreQuantity()
        {
            var itemsForGameOver = new ItemsForGameOver();
            
            // Sums quantities of cells that hold a destructible, non-special thing: cells of 3 and
            // 7 such items plus a special one of 2 give 10.
            itemsForGameOver.InInventory = _inventory.Storage.Cells.Where(t => 
                    t != null && 
                    t.Thing != null &&
                    t.Thing.IsDesctructable && 
                    !t.Thing.IsSpecial)
                .Sum(t => t.Quantity);

            itemsForGameOver.InChest = 0;
            
            // All stations of this kind are summed; null entries are skipped.
            var station = _stationManager.FindStations("ChestNormal");
            foreach (var s in station)
            {
                if(s !=null)
                {
                    itemsForGameOver.InChest += s.StorageInput.Cells.Where(t =>
                            t != null &&
                            t.Thing != null &&
                            t.Thing.IsDesctructable && 
                            !t.Thing.IsSpecial)
                        .Sum(t => t.Quantity);
                }
            }

            itemsForGameOver.InInventory5Cells = GetItemsIn5Cells();
            
            _dataService.SetObject<ItemsForGameOver>(SAVED_ITEMS_QUANTITY, itemsForGameOver);
            // Saves right away so the counts are stored before the game moves on.
            _dataService.Save();
        }

        /// <summary>
        /// Assumes the inventory storage is a SuperStorage with a "Backpack" container of type
        /// Storage; otherwise the cast or the lookup fails.
        /// </summary>
        private int GetItemsIn5Cells()
        {
            var ss = (Containers.Models.SuperStorage) _inventory.Storage;
            var backp = (Containers.Models.Storage) ss.Containers.Find(x => x.Uid == "Backpack");
     
            return backp.GetItemsQuantityInFirstFilledCells(5);
        }
        
        public void ClearThingsInventory()
        {
            _inventory.Clear();
        }
        
        public void ClearAllThingsInventory()
        {
            _inventory.ClearAll();
        }

        /// <summary>
        /// Empties the "Belt" container and then everything in the backpack after its first five
        /// cells; both containers must exist.
        /// </summary>
        public void ClearAfter5CellsInventory()
        {
            var ss = (Containers.Models.SuperStorage) _inventory.Storage;
            var belt = ss.Containers.Find(x => x.Uid == "Belt");
            belt.Clear(false);

            var backp = (Containers.Models.Storage) ss.Containers.Find(x => x.Uid == "Backpack");
                       
            backp.ClearAfterCells(5);
        }

        /// <summary>
        /// Clears the input storage of every "ChestNormal" station.
        /// </summary>
        public void ClearAllThingsChest()
        {
            var station = _stationManager.FindStations("ChestNormal");
            foreach (var s in station)
            {
                if (s != null)
                {
                    s.StorageInput.Clear(false);
                }
            }
        }
        
    }
}
