using System;
using InteractionObjects.LongUnlock;
using UnityEngine;

namespace Survival.Widgets
{
    // A place of a panel where an item of the inventory can be dropped: a drag that ends on it is reported.
    public class ItemDropZone : MonoBehaviour, IEndDrag
    {
        private Action _onDrop;

        public void Listen(Action onDrop)
        {
            _onDrop = onDrop;
        }

        public void Unlisten()
        {
            _onDrop = null;
        }

        public void EndDrag()
        {
            _onDrop?.Invoke();
        }
    }
}
