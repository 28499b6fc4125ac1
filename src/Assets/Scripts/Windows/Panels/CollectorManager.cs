/*
 * Runs a collector station panel whose output storage fills over time and is emptied into the
 * player's container. Attach stores the current station, and Listen then wires the selection
 * filters, the view callbacks and container change notifications. Step is called repeatedly and
 * works at most about once per second while the view is active. Each time it updates the advert
 * buttons, advances the station with the current time in seconds, and refreshes the collect
 * button. Video rewards either unlock extra output cells through the "CellN" data flags or double
 * the output quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class CollectorManager : IBackpack, IStepable
    {
        #region Variables

        private readonly UICollectorPanel _view;
        private readonly SelectionManager _selection;
        private readonly AdvertiseShow _advertise;
        private readonly StationManager _stations;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsManager _analytics;
        private readonly StackContainer _container;
        private readonly UIDragItem _dragItem;
        private int _clicked;
        private StationInstance _instance;
        /// <summary>
        /// Whole seconds on the Windows file-time scale, because file time counts 100-nanosecond
        /// ticks. Step passes this value to the station's Refresh.
        /// </summary>
        private long _seconds;
        /// <summary>
        /// Real time since startup at the last station refresh. It starts at 0, so the first active
        /// Step refreshes at once.
        /// </summary>
        private float _lastTime;
        /// <summary>
        /// The last state pushed to the collect button. Refresh touches the button only when this
        /// state changes.
        /// </summary>
        private StationInstance.StoragesStateEnum _outputStorageState;

        #endregion


        #region BackpackPanel

        public string Uid => "Collector";

        public CollectorManager(UICollectorPanel view, SelectionManager selection, AdvertiseShow advertise, 
            StationManager stations, LocalizationManager localization, AnalyticsManager analytics, StackContainer container, UIDragItem dragItem)
        {
            _view = view;
            _selection = selection;
            _advertise = advertise;
            _stations = stations;
            _localization = localization;
            _analytics = analytics;
            _container = container;
            _dragItem = dragItem;
            
            Debug.Log("Survival.Windows.Panels----CollectorManager=======> " + _view.name);
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stations.Current;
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
	        _selection.Register(_instance.StorageOutput);

            var name = _localization.Get("Station." + Uid, _instance.Name);
            _view.Listen(name, OnCollect, OnVideo, OnOpenCell, _dragItem);
            // The same handler serves both clicks and drags on the output storage.
            _view.ContainerListen(OnClick, OnClick, _instance.StorageOutput);
            _view.OpenCraftWindow(_instance.Manufacture.Recipe);

	        _selection.Refresh();
	        // Changes in the player's container also trigger Refresh.
	        _container.Listen(Refresh);
			
	        //open cells
	        for (var i = 0; i < 2; i++)
	        {
		        var data = _instance.Data.FirstOrDefault(f => f.Key == $"Cell{i}");
		        if (data != null && data.Value == 1)
		        {
			        _view.Deactivate(i, true);
		        }
	        }
        }

        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _container.Unlisten(Refresh);
            _selection.Unregister(_instance.StorageOutput);
            _selection.PutUnfilter(PutFilter);
            _selection.Unfilter(FilterClick);
            _view.ContainerUnlisten(_instance.StorageOutput);
            _view.Unlisten();
        }

        private bool PutFilter(Cell cell, int index, CellContainer storage)
        {
	        // The storage is compared by reference, and the check applies only to non-empty cells
	        // of this station's output storage.
	        if (_instance!=null && _instance.StorageOutput != null && storage != null && storage.Storage == _instance.StorageOutput && cell != null && cell.Thing != null)
            {
                var selected = storage.Storage.Selected;
                // A put is rejected unless the selected item matches the cell's item and the
                // combined quantity fits one stack.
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
	        // Returns false for every non-empty cell of the output storage and true for everything
	        // else.
	        if (_instance != null && _instance.StorageOutput != null && storage != null && storage.Storage == _instance.StorageOutput && cell != null && cell.Thing != null)
            {
               return false;
            }
            return true;
        }

        #endregion

        #region On

        private void OnOpenCell(int index)
        {
	        _clicked = index;
	        _advertise.ShowVideo("cell", OnCompletOpenCell);
        }
        private void OnCompletOpenCell(Result advertiseResult)
        {
	        if (advertiseResult != Result.Finished) return;

	        var id = $"Cell{_clicked}";
	        _instance.Data.First(x => x.Key == id).Value = 1;
	        // Marks the cell as unlocked in the view and redraws the output so the new cell shows
	        // its contents.
	        _view.Deactivate(_clicked, false);
	        _view.Refresh(_instance.StorageOutput);
	        Dictionary<string, object> ga_properties = new Dictionary<string, object>();
	        ga_properties.Add("containerindex", _clicked.ToString());
	        _analytics.Event("station.container.open", ga_properties);
        }
        
        private void OnCollect()
        {
	        // Cells 0 and 1 are always collected. From index 2 on, a cell is skipped when Data at
	        // that position, not looked up by key, has a value of 0.
	        for (var index = 0; index < _instance.StorageOutput.Cells.Length; index++)
	        {
		        if (index > 1 && _instance.Data[index].Value == 0) continue;
		        var cell = _instance.StorageOutput.Cells[index];
		        if (cell.Thing == null) continue;
		        // Empty cells and cells that do not fit in the container stay where they are. The
		        // rest are moved and reset.
		        if (!_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity)) continue;

		        _container.Put(cell.Thing.Uid, cell.Quantity);
		        cell.Reset();
	        }

	        _selection.Refresh();
	        _instance.StorageOutput.Fire();
        }

        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        /// <summary>
        /// This overload selects within the input storage, not the output storage.
        /// </summary>
        private void OnClick(int index)
        {
            _selection.OnClick(index, _instance.StorageInput);
        }
        
        private void Refresh()
        {
	        _view.Refresh(_instance.StorageOutput);
            // The collect button is enabled only when the output storage reports FilledOut.
            var state = _instance.IsEmptyStorages(_instance.StorageOutput);
            if (_outputStorageState != state)
            {
                _view.SetActiveCollect(state == StationInstance.StoragesStateEnum.FilledOut);
                _outputStorageState = state;
            }
        }

        private void OnVideo()
        {
            _advertise.ShowVideo("doublenet", OnCompleteDouble);
        }

        private void OnCompleteDouble(Result advertiseResult)
        {
            if (advertiseResult != Result.Finished) return;
            
            Dictionary<string, object> ga_properties;

            foreach (var n in _instance.StorageOutput.Cells)
            {
                if(n.Thing == null) continue;
                
                // If doubling fits within the stack, the current quantity is added again.
                // Otherwise the cell is filled up to its stack size. For example, with a stack
                // size of 20, a quantity of 8 becomes 16, 15 becomes 20, and 20 adds 0 and is
                // skipped.
                var add = n.Quantity * 2;
                if (add > n.Thing.StackSize)
                {
                    add = n.Thing.StackSize - n.Quantity;
                }
                else
                {
                    add = n.Quantity;
                }

                if (add > 0) n.Add(add);
            }

            ga_properties = new Dictionary<string, object>();
            ga_properties.Add("name",_instance.Name);
            _analytics.Event("station.boost", ga_properties);
        }

        #endregion

        public bool IsPaused { get; private set; }

        /// <summary>
        /// Nothing happens while the view is inactive or until more than one real second has passed
        /// since the last refresh.
        /// </summary>
        public void Step()
        {
            if(!_view.gameObject.activeInHierarchy) return;
            if (Time.realtimeSinceStartup - _lastTime <= 1f) return;
				
            // The speed-up button is shown only when at least one cell is below its stack size,
            // some unlocked cell holds items, and a video is ready.
            _view.ShowButtonSpeedUp(!IsFullInEachCells()&&!IsEmptyBesidesBlocked()&&_advertise.IsVideoReady(), AdvertiseShow.NoInternet());
            _view.ShowButtonsOpenCells(_advertise.IsVideoReady(), AdvertiseShow.NoInternet());
            
            if ((int) (Time.realtimeSinceStartup - _lastTime) > 0)
            {
	            _seconds = DateTime.UtcNow.ToFileTimeUtc() / 10000000L;
	            _stations.Current.Refresh(_seconds);
	            _lastTime = Time.realtimeSinceStartup;	            
            }
            
			Refresh();
        }

        private bool IsEmpty()
        {
            for (var i = 0; i < _instance.StorageOutput.Cells.Length; i++)
            {
                if (!_instance.StorageOutput.Cells[i].IsEmpty())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Cells 0 and 1 always count. A cell at index 2 or above counts only when Available[i-2]
        /// is true. The result is true when no counted cell holds items.
        /// </summary>
        private bool IsEmptyBesidesBlocked()
        {
            var av = _view.Available;
            for (var i = 0; i < _instance.StorageOutput.Cells.Length; i++)
            {
                if (i < 2 && !_instance.StorageOutput.Cells[i].IsEmpty())
                {
                    return false;
                }

                if (i >= 2 && !_instance.StorageOutput.Cells[i].IsEmpty() && av[i - 2])
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Null, empty and item-less cells are ignored, so an output with no items counts as full.
        /// </summary>
        private bool IsFullInEachCells()
        {
            for (var i = 0; i < _instance.StorageOutput.Cells.Length; i++)
            {
                if (_instance.StorageOutput.Cells[i] == null) continue;
                if (_instance.StorageOutput.Cells[i].Thing == null) continue;
                if (_instance.StorageOutput.Cells[i].IsEmpty()) continue;
                if (_instance.StorageOutput.Cells[i].Quantity < _instance.StorageOutput.Cells[i].Thing.StackSize)
                {
                    return false;
                }

            }

            return true;
        }
    }
}
