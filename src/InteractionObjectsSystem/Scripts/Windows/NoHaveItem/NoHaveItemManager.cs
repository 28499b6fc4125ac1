/*
 * Popup listing the items the player is missing. Open receives uid-to-count pairs, resolves each
 * uid through the Items database and passes parallel item and count arrays to the view. Listen
 * wires the view's close action to OnBack.
 */
namespace DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem
{
    using System.Collections.Generic;
    using Acme.Gui.Abstractions;
    using Acme.Gui.Interfaces;
    using Acme.Gui.Signals;
    using JetBrains.Annotations;
    using Things.Models;

    [UsedImplicitly]
    public class NoHaveItemManager : AbstractWindowManager, IPopUp, IOpen<Dictionary<string, int>>
    {
        private readonly NoHaveItemView _view;

        private readonly OnBack _onBack;
        private readonly Items _items;

        public NoHaveItemManager(NoHaveItemView view, 
            OnBack onBack, Items items) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _items = items;
        }
        public override void Listen()
        {
            _view.Listen(OnClose);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        public void Open(Dictionary<string, int> value)
        {
            // Both arrays follow the dictionary's enumeration order, so items[i] and counts[i]
            // describe the same entry.
            var items = new Item[value.Count];
            var counts = new int[value.Count];
            var index = 0;

            foreach (var pair in value)
            {
                items[index] = _items.Get(pair.Key);
                counts[index] = pair.Value;
                index++;
            }
            _view.SetItems(items, counts);
        }
    }
}
