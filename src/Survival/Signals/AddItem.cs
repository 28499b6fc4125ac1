/*
 * Declares Zenject signals for adding items. Most carry a string and an int. Variants add an
 * Action callback, take InventoryObserver Data, carry nothing, or pass an ItemsExchange with its
 * callback.
 */
namespace Survival.Signals
{
    using static Survival.Controllers.InventoryObserver;
    using System;
    using Zenject;

    public class AddItem : Signal<string, int, AddItem>
    { }
    public class AddItemInsensibly : Signal<string, int, AddItemInsensibly>
    { }

    public class AddItemAndEvent : Signal<string, int, Action, AddItemAndEvent>
    { }

    public class AddItemGroup : Signal<Data, AddItemGroup> { }

    public class AddBufferedItem : Signal<AddBufferedItem>
    { }

    public class AddPurchasedItems : Signal<ItemsExchange, Action<ItemsExchange>, AddPurchasedItems>
    { }
}
