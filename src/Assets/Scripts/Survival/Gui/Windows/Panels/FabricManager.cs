/*
 * Runs the output panel of a fabric station: it shows the station's output storage, lets the
 * player collect it into their container, and refreshes the station about once a second. Attach
 * must run before Listen because it captures the current station, which Listen, the filters and
 * Step read. Listen registers put and click filters with the selection manager so the output
 * storage only tops up a stack it already holds, and Unlisten removes each registration. Step also
 * shows or hides a speed-up button depending on whether a video is ready.
 */
using System;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Models;
using Survival.Widgets;
using Survival.Signals;
using Survival.Views.UIPanels;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Survival.Windows.Panels
{
    public class FabricManager : IBackpack, IPanel, IStepable
    {
        private readonly UIFabricPanel _view;
        private readonly SelectionManager _selection;
        private readonly AdvertiseShow _advertise;
        private readonly StationManager _stations;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsManager _analytics;
        private readonly StackContainer _container;
        private readonly UIDragItem _dragItem;
        private readonly TestAdvSwitch _advSwitch;
        private int _clicked;
        private bool _isAdvEnable;
        /// <summary>
        /// Station captured in Attach from StationManager.Current.
        /// </summary>
        private StationInstance _instance;
        /// <summary>
        /// Last time passed to the station, in whole seconds of UTC file time.
        /// </summary>
        private long _seconds;
        /// <summary>
        /// realtimeSinceStartup of the last station refresh, used to limit Step to about once a
        /// second.
        /// </summary>
        private float _lastTime;
        /// <summary>
        /// Last seen output state, so the collect button is redrawn only when the state changes.
        /// </summary>
        private StationInstance.StoragesStateEnum _outputStorageState;
        public FabricManager(UIFabricPanel view, SelectionManager selection, AdvertiseShow advertise, StationManager stations, LocalizationManager localization, AnalyticsManager analytics, StackContainer container, UIDragItem dragItem, TestAdvSwitch advSwitch)
        {
            _view = view;
            _selection = selection;
            _advertise = advertise;
            _stations = stations;
            _localization = localization;
            _analytics = analytics;
            _container = container;
            _dragItem = dragItem;
            _advSwitch = advSwitch;
            Debug.Log("Survival.Windows.Panels----FabricManager=======>  " + _view.name);
        }

        public string Uid { get; } = "Fabric";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // Captured here because Listen, which runs later, relies on it.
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
            // The output storage is registered so selection changes reach Refresh.
            _selection.Register(_instance.StorageOutput);
            
            var name = _localization.Get("Station.Fabric", _instance.Name);
            _view.Listen(name, OnCollect, OnVideo, _dragItem);
            _view.ContainerListen(OnClick, OnClick, _instance.StorageOutput);
            _view.OpenCraftWindow(_instance.Manufacture.Recipe);
            _selection.Refresh();
            
            _advSwitch.Listen(AdvSwitch);
        }

        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _selection.Unregister(_instance.StorageOutput);
            _selection.PutUnfilter(PutFilter);
            _selection.Unfilter(FilterClick);

            _view.ContainerUnlisten(_instance.StorageOutput);
            _view.Unlisten();
            
            _advSwitch.Unlisten(AdvSwitch);
        }

        private void AdvSwitch(bool isAdvEnable) => _isAdvEnable = isAdvEnable;

        /// <summary>
        /// Limits drops into this station's output storage: the item must match what cell 0 already
        /// holds and the sum must fit one stack, so 30 + 25 into a stack of 50 is refused. An empty
        /// output cell accepts nothing, and every other storage is allowed.
        /// </summary>
        private bool PutFilter(Cell cell, int index, CellContainer storage)
        {
            if (_instance != null && _instance.StorageOutput != null && storage != null &&
                storage.Storage == _instance.StorageOutput && cell.Thing != null)
            {
                var storageCell = storage.Storage.Cells[0];
                if (storageCell.Thing == null)
                {
                    return false;
                }

                if (storageCell.Thing.Uid.Uid != cell.Thing.Uid.Uid)
                {
                    return false;
                }

                if (storageCell.Quantity + cell.Quantity > cell.Thing.StackSize)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false only for a filled cell of this station's output storage, and true for
        /// everything else.
        /// </summary>
        private bool FilterClick(Cell cell, int index, CellContainer storage)
        {
            return !(_instance != null && _instance.StorageOutput != null && storage != null &&
                   storage.Storage == _instance.StorageOutput && cell != null && cell.Thing != null);
        }

        private void OnClick(int index, IStorage storage) => _selection.OnClick(index, storage);

        /// <summary>
        /// Moves each filled output cell whole into the player's container when there is room; a
        /// cell that does not fit stays, and the storage fires afterwards so listeners see the
        /// change.
        /// </summary>
        private void OnCollect()
        {
            foreach (var cell in _instance.StorageOutput.Cells)
            {
                if (cell.Thing == null)
                {
                    continue;
                }

                if (_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
                {
                    _container.Put(cell.Thing.Uid, cell.Quantity);
                    cell.Reset();
                }
            }
            _selection.Refresh();
            _instance.StorageOutput.Fire();
        }

        private void Refresh()
        {
            _view.Refresh(_instance.StorageOutput);
            // The collect button is redrawn only when the output state changes, and it is enabled
            // for FilledOut.
            var outputStorageState = _instance.IsEmptyStorages(_instance.StorageOutput);
            if (_outputStorageState != outputStorageState)
            {
                _view.SetActiveCollect(outputStorageState == StationInstance.StoragesStateEnum.FilledOut);
                _outputStorageState = outputStorageState;
            }
        }

        private void OnVideo()
        {
        }

        #region IStepable

        public bool IsPaused { get; private set; }

        /// <summary>
        /// Works only while the view is visible and more than one real-time second has passed since
        /// the last refresh.
        /// </summary>
        public void Step()
        {
            if (!_view.gameObject.activeInHierarchy || Time.realtimeSinceStartup - _lastTime <= 1) return;
            // The speed-up button needs a filled first output cell and a ready video; the
            // no-internet flag is passed along with it.
            _view.ShowButtonSpeedUp(!_instance.StorageOutput.Cells[0].IsEmpty() && _advertise.IsVideoReady(), AdvertiseShow.NoInternet());
            
            if ((int)(Time.realtimeSinceStartup - _lastTime) > 0)
            {
                // File time counts 100 ns intervals, so dividing by 10,000,000 gives whole seconds
                // for the station refresh.
                _seconds = DateTime.UtcNow.ToFileTimeUtc() / 10000000;
                _stations.Current.Refresh(_seconds);
                _lastTime = Time.realtimeSinceStartup;
            }

            Refresh();
        }
        
        private void OnComplete()
        {
        }
        #endregion
    }
}
