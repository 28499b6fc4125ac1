/*
 * Runs a station panel in which the player fills input cells with the first recipe's ingredients,
 * turns them into random gifts, and then takes those gifts and closes the panel. Attach must run
 * before Listen, because it stores the current station and the tree view that Listen and Refresh
 * use. Listen registers the selection filters and view callbacks, then shows either the craft
 * window or, if output cell 0 still holds an untaken gift, the take-gifts window. OnCollect fills
 * the output cells, and OnTakeGiftAndClose empties them. Both keep their round state in the
 * station's "Dublons" and "Cell0"/"Cell1" data entries.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Construct.Controllers;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Save;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
	public class ChristmasManager : IBackpack
    {
        /// <summary>
        /// Holds only the OnBack signal. The WindowsController parameter is received but not
        /// stored.
        /// </summary>
        public class Transitions
        {
            public readonly OnBack Back;

            [Inject]
            public Transitions(WindowsController window, OnBack onBack)
            {
                Back = onBack;
            }
        }

        #region Variables

        private readonly UIChristmasPanel _view;
        private readonly SelectionManager _selection;
        private readonly AdvertiseShow _advertise;
        private readonly StationManager _stations;
        private readonly StackContainer _container;
        private readonly LocalizationManager _localization;
        private readonly UIDragItem _dragItem;
        private readonly AnalyticsManager _analytics;
        private readonly Builder _builder;
        private readonly BackpackClose _backpackClose;
        private readonly ScreenStateChange _stateChange;
        private readonly Transitions _transitions;
        private readonly ChristmasGifts _gifts;
        private readonly SaveGameManager _save;
        /// <summary>
        /// Index of the cell whose video was last requested. OnCompleteVideoCell reads it after the
        /// video ends.
        /// </summary>
        private int _clicked;
        private StationInstance _instance;
        private ChristmasTreeView _tree;
        /// <summary>
        /// Set by Refresh, and OnCollect does nothing while it is false.
        /// </summary>
        private bool _isButtonActive;

        #endregion


        #region BackpackPanel

        public string Uid => "Christmas";

        public ChristmasManager(UIChristmasPanel view, SelectionManager selection, AdvertiseShow advertise, StationManager stations, StackContainer container, LocalizationManager localization, UIDragItem dragItem, AnalyticsManager analytics, Builder builder, BackpackClose backpackClose, ScreenStateChange stateChange, Transitions transitions, ChristmasGifts gifts, SaveGameManager save)
        {
            _view = view;
            _selection = selection;
            _advertise = advertise;
            _stations = stations;
            _container = container;
            _localization = localization;
            _dragItem = dragItem;
            _analytics = analytics;
            _builder = builder;
            _backpackClose = backpackClose;
            _stateChange = stateChange;
            _transitions = transitions;
            _gifts = gifts;
            _save = save;
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // This is a snapshot of the station that is current at attach time, and every later
            // handler works on it.
            _instance = _stations.Current;
            _tree = FindTree();
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _selection.PutFilter(PutFilter);
            _selection.Filter(FilterClick);
            _selection.Listen(Refresh);
            _selection.Register(_instance.StorageInput);

            var name = _localization.Get("Station." + Uid, _instance.Name);
            _view.Listen(name, OnCollect, OnTakeGiftAndClose, OnOpenCell, _dragItem, _instance.StorageOutput);
            _view.ContainerListen(OnClick, OnDrag, _instance.StorageInput);

            _selection.Refresh();
            // The first recipe is always selected, so PutFilter never sees a null recipe once
            // Listen has run.
            _instance.Manufacture.Recipe = _instance.Recipes[0];
            // An item still in output cell 0 means a previous collect was not taken yet. The saved
            // Dublons value is shown again instead of a new craft. First throws if the station has
            // no "Dublons" entry.
            if (_instance.StorageOutput.Cells[0].Thing != null)
            {
	            _view.OpenTakeGiftsWindow(_instance.StorageOutput.Cells, (int)_instance.Data.First(x => x.Key == "Dublons").Value);
            }
            else
            {
	            _view.OpenCraftWindow(_instance.Manufacture.Recipe);
            }

            // A Cell0 or Cell1 value of 1 means that cell was unlocked by a finished video. The
            // view state is restored with the second argument set to true.
            for (var i = 0; i < 2; i++)
            {
	            var data = _instance.Data.FirstOrDefault(f => f.Key == $"Cell{i}");
	            if (data != null && data.Value == 1)
	            {
		            _view.Deactivate(i, true);
	            }
            }

            Refresh();
        }

        public void Unlisten()
        {
            _selection.PutUnfilter(PutFilter);
            _selection.Unfilter(FilterClick);
            _selection.Unlisten(Refresh);
            _selection.Unregister(_instance.StorageInput);
            _view.ContainerUnlisten(_instance.StorageInput);
            _view.Unlisten();
        }

        private void OnOpenCell(int index)
        {
	        _clicked = index;
	        _advertise.ShowVideo("christmas", OnCompleteVideoCell);
        }

        private void OnCompleteVideoCell(Result advertiseResult)
        {
	        // Any result other than Finished, such as a skipped video, leaves the cell locked.
	        if (advertiseResult != Result.Finished) return;

	        var id = $"Cell{_clicked}";
	        // This writes the flag that Listen reads on the next open and that OnTakeGiftAndClose
	        // clears.
	        _instance.Data.First(x => x.Key == id).Value = 1;
			_view.Deactivate(_clicked);
			Dictionary<string, object> ga;
			Dictionary<string, object> ga_properties = new Dictionary<string, object>();
			ga_properties.Add("containerindex", _clicked.ToString());
			ga = ga_properties;
			_analytics.Event("station.container.open", ga);
        }

        public ChristmasTreeView FindTree()
        {
	        // The station uid is looked up with its first character removed. For example, "#12" is
	        // found as "12".
	        var tree = _builder.Find(_instance.Uid.Remove(0, 1)).GetComponent<ChristmasTreeView>();
	        return tree;
        }

        #endregion


        #region Checks

        /// <summary>
        /// Applies only to non-empty cells of the input storage, matched by uid, and accepts
        /// anything else. It rejects a put when there is no recipe, when the selected item differs
        /// from the cell's item, or when the total would pass the stack size. For example, with a
        /// stack size of 10, a cell holding 7 and a selection of 4 gives 11, which is rejected.
        /// </summary>
        private bool PutFilter(Cell cell, int index, CellContainer storage)
        {
            if (storage.Storage.Uid == _instance.StorageInput.Uid && cell != null && cell.Thing != null)
            {
                if (_instance.Manufacture.Recipe == null)
                    return false;

                var selected = storage.Storage.Selected;
                if (selected == null || selected.Thing == null || selected.Thing.Uid.Uid != cell.Thing.Uid.Uid)
                    return false;

                if (cell.Thing == null)
                    return true;

                if (cell.Quantity + selected.Quantity > selected.Thing.StackSize)
                    return false;
            }

            return true;
        }

        private bool FilterClick(Cell cell, int index, CellContainer storage)
        {
            if (storage.Storage.Uid == _instance.StorageInput.Uid && cell != null && cell.Thing != null)
            {
                // The click index selects the ingredient, so input cell i is tied to Consume[i].
                // The index must be below the Consume length.
                var ingredient = _instance.Manufacture.Recipe.Consume[index];
                var select = storage.Storage.Cells[index];

                if (ingredient.Thing.Uid != cell.Thing.Uid.Uid)
                    return false;

                if (select.Thing == null)
                    return true;

                if (select.Quantity + cell.Quantity > cell.Thing.StackSize)
                    return false;
            }

            return true;
        }

        #endregion


        #region On

        /// <summary>
        /// GenerateGifts runs before the inputs are consumed. Each input cell i loses
        /// Consume[i].Amount, which Refresh has already checked is available.
        /// </summary>
        public void OnCollect()
        {
	        if (_isButtonActive)
	        {
		        GenerateGifts();

		        for (var i = 0; i < _instance.Recipes[0].Consume.Length; i++)
		        {
			        _instance.StorageInput.Cells[i].Remove(_instance.Recipes[0].Consume[i].Amount);
		        }
		        _selection.Refresh();
		        _view.OpenTakeGiftsWindow(_instance.StorageOutput.Cells, (int)_instance.Data.First(x => x.Key == "Dublons").Value);
	        }

        }

        private void OnTakeGiftAndClose()
        {
	        // Cell 0 is moved whenever the container has room. If it has no room, the gift stays
	        // in the output cell.
	        var cell = _instance.StorageOutput.Cells[0];
	        if (_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
	        {
		        _container.Put(cell.Thing.Uid, cell.Quantity);
		        cell.Reset();
	        }

	        cell = _instance.StorageOutput.Cells[1];
	        // Cell 1 is moved only when its video button is no longer enabled, that is, after the
	        // cell was unlocked.
	        if (!_view.IsVideoButtonEnable(1) && _container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
	        {
		        _container.Put(cell.Thing.Uid, cell.Quantity);
		        cell.Reset();
	        }

	        // The Dublons value from GenerateGifts is added only when video button 0 is disabled.
	        if (!_view.IsVideoButtonEnable(0))
	        {
		        _save.GetPlayer().Dublon += (int) _instance.Data.First(x => x.Key == "Dublons").Value;
	        }


	        // Both unlock flags are reset, so the next round starts with the cells locked again.
	        for (var i = 0; i < 2; i++)
	        {
		        var id = $"Cell{i}";
		        _instance.Data.First(x => x.Key == id).Value = 0;
	        }
	        _selection.Refresh();
	        // Listeners on the output storage are notified, and the craft window is restored. Then
	        // the backpack-close, screen-state and back signals run in that order.
	        _instance.StorageOutput.Fire();
	        _view.OpenCraftWindow(_instance.Recipes[0]);
			_backpackClose.Fire();
			_stateChange.Fire(ScreenState.None);
			_transitions.Back.Fire();

        }

        /// <summary>
        /// Collect is enabled only when every input cell i holds at least Consume[i].Amount. For
        /// example, a cell with 2 items against a need of 3 disables it.
        /// </summary>
        private void Refresh()
        {
	        _isButtonActive = true;
	        for (var i = 0; i < _instance.Recipes[0].Consume.Length; i++)
	        {
		        if (_instance.StorageInput.Cells[i].Quantity < _instance.Recipes[0].Consume[i].Amount)
		        {
			        _isButtonActive = false;
			        break;
		        }
	        }
	        RefreshToys();
	        _view.SetActiveCollect(_isButtonActive);
	        _view.Refresh(_instance.StorageInput);
	        _view.Refresh(_instance.StorageOutput);
        }

        /// <summary>
        /// Each ingredient has one toy on the tree, at the same index. It is shown once that input
        /// cell holds enough items.
        /// </summary>
        private void RefreshToys()
        {
	        for (var i = 0; i < _instance.Recipes[0].Consume.Length; i++)
	        {
		        if (_instance.StorageInput.Cells[i].Quantity < _instance.Recipes[0].Consume[i].Amount)
		        {
			        _tree.Hide(i);
		        }
		        else
		        {
			        _tree.Show(i);
		        }
	        }
        }

        public void GenerateGifts()
        {
	        // Unity's integer Random.Range excludes the upper bound. The gift index is therefore 0
	        // to Count-1, and an empty gift list makes the indexer throw.
	        var index = Random.Range(0, _gifts.List.Count);
	        var uid = _gifts.List[index];
	        // Cell 0 gets 1 to 4 items.
	        var amount = Random.Range(1, 5);
	        var item = _gifts.Get(uid);
	        _instance.StorageOutput.Cells[0].Set(item, amount);

	        index = Random.Range(0, _gifts.List.Count);
	        uid = _gifts.List[index];
	        // Cell 1 gets 10 to 19 items.
	        amount = Random.Range(10, 20);
	        item = _gifts.Get(uid);
	        _instance.StorageOutput.Cells[1].Set(item, amount);

	        // The Dublons value is 50 to 149. It is stored on the station until OnTakeGiftAndClose
	        // pays it out.
	        amount = Random.Range(50, 150);
	        _instance.Data.First(x => x.Key == "Dublons").Value = amount;
		}

        #endregion


        #region UIContainer

        /// <summary>
        /// Clicks and drags are passed to the selection manager, which applies the filters above.
        /// </summary>
        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        private void OnDrag(int index, IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }

        #endregion
    }
}
