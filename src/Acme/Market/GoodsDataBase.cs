/*
 * All returns the serialized list itself, so changes to it alter the loaded asset's data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Acme.Market
{
    // The store's products (Resources "GoodsDataBase").
    public class GoodsDataBase : ScriptableObject
    {
        [SerializeField] private List<Goods> _goods;

        public List<Goods> All => _goods;
    }
}
