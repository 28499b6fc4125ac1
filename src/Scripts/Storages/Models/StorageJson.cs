/*
 * Serializable snapshot types with short field names. One holds a storage uid and an array of
 * per-cell records; each record holds an item uid, a quantity and a durability; a list wrapper
 * holds cell records. Records can be built from a cell or from recipe ingredients.
 */
using System;
using Things.Models;
using UnityEngine;

namespace Containers.Models
{
    [Serializable]
    public class StorageJson
    {
        public string   U;
        public CellData[] C;

        public StorageJson(string uid, int length)
        {
            U = uid;
            C = new CellData[length];
        }
    }

    [Serializable]
    public class CellData
    {
        public string U;
        public int    Q;
        public int    D;

        public CellData CopyFrom(Cell cell)
        {
            // A cell with zero quantity leaves the record at its defaults: null uid, zero quantity
            // and zero durability.
            if (cell.Quantity > 0) {
                U = cell.Thing.Uid.Uid;
                Q = cell.Quantity;
                D = cell.Durability;
            }
            
            return this;
        }

        public static CellData Create(Cell cell)
        {
            return new CellData().CopyFrom(cell);
        }

        /// <summary>
        /// Records built this way carry no durability, unlike the CellsData ingredient constructor,
        /// which copies it.
        /// </summary>
        public static CellData Create(Ingredient ingredient)
        {
            CellData cell = new CellData();
            cell.U = ingredient.Thing.Uid;
            cell.Q = ingredient.Amount;
            return cell;
        }
    }

    [Serializable]
    public class CellsData
    {
        public CellsData(){}

        public CellsData(CellData[] data)
        {
            Cells.AddRange(data);
        }

        public CellsData(Ingredient[] data)
        {
            for (int i = 0; i < data.Length; i++) {
                Cells.Add(new CellData
                          {
                              U = data[i].Thing.Uid, Q = data[i].Amount, D = data[i].Durability
                          });
            }
        }


        public void AddRange(CellData[] cells)
        {
            Cells.AddRange(cells);
        }

        /// <summary>
        /// The list is initialized at its declaration, so every constructor and AddRange can append
        /// to it straight away.
        /// </summary>
        public System.Collections.Generic.List<CellData> Cells = new System.Collections.Generic.List<CellData>();
    }
}
