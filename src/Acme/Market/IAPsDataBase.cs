/*
 * Asset of shop entries; Get returns the first entry with the uid, or null, and GetAll the list
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Acme.Market
{
    public class IAPsDataBase : ScriptableObject
    {
        [SerializeField] private List<IAPItem> _items;

        public IAPItem Get(string uid)
        {
            return _items.Find(x => x.Uid == uid);
        }

        public List<IAPItem> GetAll()
        {
            return _items;
        }
    }
}
