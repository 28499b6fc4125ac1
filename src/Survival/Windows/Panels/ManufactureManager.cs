/*
 * Drives the manufacturing station panel: it links the station's input and output storages, the
 * player's backpack container and the selection logic to the view, and advances the craft timer.
 * Attach captures the current station. Listen then installs the put and click filters, registers
 * both storages and opens either the recipe list or the craft window. Unlisten removes those same
 * subscriptions. While the view is active, Step refreshes the station against a clock about once a
 * second and updates the progress bar and collect button. Items go back to the backpack when the
 * recipe changes, when the recipe list opens and on collect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Signals;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Quests;
using Save.Models;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using DefaultNamespace;

namespace Survival.Windows.Panels
{
    public class ManufactureManager : IBackpack, Acme.Gui.Interfaces.IPanel, Spreadsheets.Stepables.IStepable
    {
        /// <summary>
        /// Holds the window-open signals this panel can fire; Alert opens the alert popup with a
        /// string key such as "FullInventory" or "IsCooking".
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string>
                Alert; //==============================================================弹窗========================================================

            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
            }
        }

        private readonly UIManufacturePanel _view;
        private readonly SelectionManager _selection;
        private readonly AdvertiseShow _advertise; //====================================================================广告=============================================
        private readonly StationManager _stations;
        private readonly StackContainer _container;
        private readonly Acme.Localization.Controllers.LocalizationManager _localization;
        private readonly UIDragItem _dragItem;
        private readonly AnalyticsManager _analytics;
        private readonly Transitions _transitions;
        private readonly StatisticsInc _statisticsInc;
        private readonly TutorialManager _tutorialManager;
        private readonly ProcessesManager _processesManager;
        private PlayerJson _player;

        /// <summary>
        /// Station captured in Attach from StationManager.Current; every storage, recipe and event
        /// hookup in Listen, Unlisten and the handlers goes through it, so Attach must run before
        /// Listen.
        /// </summary>
        private StationInstance _instance;
        /// <summary>
        /// Last output emptiness state seen by Refresh; the collect button is toggled only when
        /// this changes, and it starts at the enum's default value.
        /// </summary>
        private StationInstance.StoragesStateEnum _outputStorageState;
        /// <summary>
        /// Whole seconds taken from the UTC file-time clock in Step and passed, plus any boost, to
        /// the station's Refresh.
        /// </summary>
        private long _seconds;
        private bool _isAdvEnable;
        /// <summary>
        /// Real time of the last station refresh, used to limit Step to roughly one refresh per
        /// second.
        /// </summary>
        private float _lastTime;


        /// <summary>
        /// Extra seconds per station Uid, added to the clock in Step; a station with no entry gets
        /// 0 from TryGetValue.
        /// </summary>
        private Dictionary<string, long> _boostTimeDictionary =
            new Dictionary<string, long>(); //=============================都是广告，加速的相关东西===============

        public ManufactureManager(UIManufacturePanel view,
            SelectionManager selection,
            AdvertiseShow advertise, //===============================================================================游戏广告========================
            StationManager stations,

            StackContainer container,
            Acme.Localization.Controllers.LocalizationManager localization,

            UIDragItem dragItem,
            AnalyticsManager analytics,

            Transitions transitions,

            StatisticsInc statisticsInc,
            TutorialManager tutorialManager,
            ProcessesManager processesManager)
        {
            _view = view;
            _selection = selection;
            _advertise = advertise;
            _stations = stations;

            _container = container;
            _localization = localization;

            _dragItem = dragItem;
            _analytics = analytics;

            _transitions = transitions;

            _statisticsInc = statisticsInc;
            _tutorialManager = tutorialManager;
            _processesManager = processesManager;
            Debug.Log("Survival.Windows.Panels----ManufactureManager=======>  " + _view.name);
        }

        /// <summary>
        /// Also forms the localization key "Station.Manufacture" for the panel title in Listen.
        /// </summary>
        public string Uid
        {
            get { return "Manufacture"; }
        }

        /// <summary>
        /// NetworkReachability.NotReachable is zero, so any carrier or local-area reachability
        /// counts as online.
        /// </summary>
        private static bool HasInternet
        {
            get { return Application.internetReachability > 0; }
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
            // Filters go in before the storages are registered and before the first selection
            // refresh, so every move from the start passes through PutFilter and FilterClick.
            _selection.PutFilter(PutFilter);
            _selection.Filter(FilterClick);

            _selection.Listen(Refresh);

            _selection.Register(_instance.StorageInput);
            _selection.Register(_instance.StorageOutput);

            var title = _localization.Get($"Station.{Uid}", _instance.Name);
            _view.Listen(title,
                _container.Storage,
                _instance.Recipes,
                OnRecipes,
                OnSpeedUp,
                OnCollect,
                OnRecieptSelect,
                _dragItem);

            // Only the input storage gets click and drag handlers; the output view receives nulls,
            // so its cells only display here.
            _view.ContainerListen(OnClick, OnDrag, _instance.StorageInput);
            _view.ContainerListen(null, null, _instance.StorageOutput);

            _container.Listen(_view.Refresh);

            _selection.Refresh();

            // The returned state is discarded; the branch below reads StoragesState instead.
            _instance.IsEmptyStorages(_instance.StorageInput, _instance.StorageOutput);
            // Subscribed so that a later change to Empty brings back the recipes button.
            _instance.OnStoregesState += InstanceOnOnStoregesState;
            // Empty storages open the recipe list; otherwise the craft window resumes with the
            // station's current recipe.
            if (_instance.StoragesState == StationInstance.StoragesStateEnum.Empty)
            {
                _view.OpenRecipiesPanel();
            }
            else
            {
                _view.OpenCraftWindow(_instance.Manufacture.Recipe);
            }

            Refresh();
        }

        /// <summary>
        /// Mirrors Listen; the method groups here compare equal to the delegates added there, so
        /// each subscription is removed.
        /// </summary>
        public void Unlisten()
        {
            _selection.PutUnfilter(PutFilter);
            _selection.Unfilter(FilterClick);
            _selection.Unlisten(Refresh);

            _selection.Unregister(_instance.StorageInput);
            _selection.Unregister(_instance.StorageOutput);

            _view.ContainerUnlisten(_instance.StorageInput);
            _view.ContainerUnlisten(_instance.StorageOutput);

            _view.Unlisten();

            _container.Unlisten(_view.Refresh);
            _instance.OnStoregesState -= InstanceOnOnStoregesState;
        }

        /// <summary>
        /// Reacts only to Empty; other states leave the view as it is.
        /// </summary>
        private void InstanceOnOnStoregesState(StationInstance.StoragesStateEnum storagesStateEnum)
        {
            if (storagesStateEnum == StationInstance.StoragesStateEnum.Empty)
            {
                _view.ShowRecipiesButton();
            }
        }

        /// <summary>
        /// Switching recipe first empties every occupied input cell into the backpack through Put
        /// with no IsEnoughSpace check, unlike DropInputContainer, then sets the recipe at index
        /// and opens its craft window.
        /// </summary>
        private void OnRecieptSelect(int index)
        {
            foreach (var cell in _instance.StorageInput.Cells)
            {
                if (cell.Thing != null)
                {
                    _container.Put(cell.Thing.Uid, cell.Quantity);
                    cell.Reset();
                }
            }

            _instance.SetRecipe(index);
            _view.OpenCraftWindow(_instance.Recipes[index]);

            if (_instance.StoragesState == StationInstance.StoragesStateEnum.Empty)
            {
                _view.ShowRecipiesButton();
            }
        }

        /// <summary>
        /// Decides whether a drop is allowed. The output storage always refuses. For the input
        /// storage with an occupied cell, the station needs an active recipe, the storage's
        /// selected cell must hold the same thing Uid, and the combined count must fit one stack:
        /// with StackSize 20, 15 already there plus 6 selected gives 21 and is refused, while 14
        /// plus 6 gives 20 and is allowed. All other cases allow.
        /// </summary>
        private bool PutFilter(Cell cell, int index, CellContainer storage) //移动 放置
        {
            if (_instance != null && _instance.StorageOutput != null)
            {
                var isFromOutput = storage != null && storage.Storage == _instance.StorageOutput;

                // Forbidden to put
                if (isFromOutput)
                {
                    return false;
                }

                var isFromInput = storage.Storage.Uid == _instance.StorageInput.Uid;

                if (isFromInput && cell != null && cell.Thing != null)
                {
                    var forward = _instance.Manufacture.Recipe;
                    if (forward == null)
                    {
                        return false;
                    }

                    var sourceCell = storage.Storage.Selected;

                    if (sourceCell == null || sourceCell.Thing == null ||
                        sourceCell.Thing.Uid.Uid != cell.Thing.Uid.Uid)
                    {
                        return false;
                    }

                    if (cell.Thing == null)
                    {
                        return true;
                    }

                    if (cell.Quantity + sourceCell.Quantity > sourceCell.Thing.StackSize)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Decides whether a click move into cell index is allowed. The output storage refuses. For
        /// the input storage with an occupied cell, the recipe's Consume entry at the same index
        /// must name the cell's thing, so each input slot takes only its own ingredient. The
        /// storage's cell at index must then be empty or have room: 8 there plus 5 clicked with
        /// StackSize 10 is refused. Consume needs at least index + 1 entries, or the lookup throws.
        /// </summary>
        private bool FilterClick(Cell cell, int index, CellContainer storage) //点击 取出
        {
            if (_instance != null && _instance.StorageOutput != null && storage != null)
            {
                // Forbidden to put
                if (storage.Storage.Uid == _instance.StorageOutput.Uid)
                {
                    return false;
                }

                if (storage.Storage.Uid == _instance.StorageInput.Uid && cell != null && cell.Thing != null)
                {
                    var ingredient = _instance.Manufacture.Recipe.Consume[index];

                    var next = storage.Storage.Cells[index];

                    if (ingredient.Thing.Uid != cell.Thing.Uid.Uid)
                    {
                        return false;
                    }

                    if (next.Thing == null)
                    {
                        return true;
                    }

                    if (next.Quantity + cell.Quantity > cell.Thing.StackSize)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Moves output cells into the backpack in order. The loop ends at the first empty cell, so
        /// cells after a gap are not collected. A cell that doesn't fit stays in place while later
        /// cells are still tried.
        /// </summary>
        private void OnCollect()
        {
            foreach (var cell in _instance.StorageOutput.Cells)
            {
                // if empty cell find - exit
                if (cell.Thing == null)
                {
                    return;
                }

                // if add is success
                if (_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
                {
                    _container.Put(cell.Thing.Uid, cell.Quantity);
                    cell.Reset();
                }
            }

            // update worktable
            _selection.Refresh();

            // and refresh outptut
            _instance.StorageOutput.Fire();
            _statisticsInc.Fire("interface.backpack.collectall");
        }

        /// <summary>
        /// Opening the recipe list is refused with "IsCooking" while the output holds anything.
        /// Otherwise the input is emptied into the backpack, and the list opens and the station's
        /// scheduled process is removed only if every cell fit.
        /// </summary>
        private void OnRecipes()
        {
            // if is not now cooking
            if (!IsCooking())
            {
                // The drop is not all-or-nothing: cells before the first one that lacks room have
                // already moved, so after a FullInventory alert the input can be partly emptied.
                var dropResult = DropInputContainer();
                if (dropResult)
                {
                    _view.OpenRecipiesPanel();
                    RemoveProcess(true);
                }
                else
                {
                    Debug.Log("Inventory is full");
                    _transitions.Alert.Fire("FullInventory");
                }

                _selection.Refresh();
                return;
            }

            Debug.Log("Now coooking");
            _transitions.Alert.Fire("IsCooking");
        }

        /// <summary>
        /// Checks space for and moves each occupied input cell in turn, returning false at the
        /// first cell with no room and leaving that cell and later ones in the input; an empty
        /// input returns true.
        /// </summary>
        private bool DropInputContainer()
        {
            foreach (var cell in _instance.StorageInput.Cells)
            {
                if (cell.Thing != null)
                {
                    var isCorrectAdd = _container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity);
                    if (!isCorrectAdd)
                    {
                        return false;
                    }

                    _container.Put(cell.Thing.Uid, cell.Quantity);
                    cell.Reset();
                }
            }

            return true;
        }

        /// <summary>
        /// "Cooking" here means any output cell holds a thing, not that a timer is running.
        /// </summary>
        private bool IsCooking()
        {
            return _instance.StorageOutput.Cells.Any(f => f.Thing != null);
        }

        /// <summary>
        /// Redraws both storages; the collect button is set active only when the output state
        /// changes, and only to true when that state is FilledOut.
        /// </summary>
        private void Refresh()
        {
            _view.Refresh(_instance.StorageInput);
            _view.Refresh(_instance.StorageOutput);

            var emptyState = _instance.IsEmptyStorages(_instance.StorageOutput);
            if (_outputStorageState != emptyState)
            {
                var value = emptyState == StationInstance.StoragesStateEnum.FilledOut;
                _view.SetActiveCollect(value);
                _outputStorageState = emptyState;
            }
        }

        /// <summary>
        /// True whenever the view object is inactive in the hierarchy, including when a parent is
        /// inactive.
        /// </summary>
        public bool IsPaused
        {
            get { return !_view.gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// Returns early while there is no view or the recipe window is open. The speed-up button
        /// shows only when the recipe is actual, a video is ready and the tutorial step is at least
        /// 5; the second argument is true when offline.
        /// </summary>
        public void Step()
        {
            if (_view == null || _view.RecipieWindowOpen)
            {
                return;
            }

            _view.ShowButtonSpeedUp(_stations.Current.Manufacture.RecipeIsActual() &&
                                    _advertise.IsVideoReady() &&
                                    _tutorialManager.CurrentTutorial() >= 5,
                !HasInternet);


            // More than one second of real time must pass since the last refresh, so the int cast
            // below is then at least 1 and the block runs: _lastTime 10.0 and now 11.4 give 1.4,
            // which passes, and (int)1.4 is 1.
            if (Time.realtimeSinceStartup - _lastTime <= 1)
            {
                return;
            }

            if ((int) (Time.realtimeSinceStartup - _lastTime) > 0)
            {
                // ToFileTimeUtc counts 100-nanosecond ticks, so dividing by 10,000,000 gives whole
                // seconds: 25,000,000 ticks become 2.
                _seconds = DateTime.UtcNow.ToFileTimeUtc() / 10000000;
                _boostTimeDictionary.TryGetValue(_stations.Current.Uid, out var boost);
                _stations.Current.Refresh(_seconds + boost);
                _lastTime = Time.realtimeSinceStartup;
            }

            // Only a recipe whose first result is FishFried has its Duration rewritten on each
            // step: 180 once the tutorial step is 5 or more, otherwise 3. This changes the recipe
            // object held by the station's Manufacture.
            var recipe = _stations.Current.Manufacture.Recipe;
            if (recipe != null && recipe.Result != null && recipe.Result.Length > 0 && recipe.Result[0].Thing.Uid == "FishFried")
            {
                // Цепкий хук, продолжительность рипа нужно задать ровно для этого рипа. По другому не придумала
                _stations.Current.Manufacture.Recipe.Duration = _tutorialManager.CurrentTutorial() >= 5 ? 180 : 3;
            }

            var duration = _stations.Current.Manufacture.Recipe.Duration;
            var estimaged = _stations.Current.Manufacture.Estimaged;

            // Progress is estimaged divided by duration in float math: 90 of 180 gives 0.5. A zero
            // duration yields Infinity or NaN, not an exception.
            _view.Set(estimaged, estimaged / (float) duration);

            Refresh();
        }

        // event trigger on inputing
        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        // event trigger on changing
        private void OnDrag(int index, IStorage storage)
        {
            // Counts a statistic only when the selection accepts the drag and the cell at index
            // then holds a thing; the key joins the station name, "Input" and the thing's Uid.
            var result = _selection.OnDrag(index, storage);
            if (result)
            {
                var thing = storage.Cells[index].Thing;
                if (thing != null)
                {
                    _statisticsInc.Fire($"{_instance.Name}.Input.{thing.Uid.Uid}");
                }
            }
        }

        private void OnSpeedUp() //=================================广告==============================
        {
            if (!_stations.Current.Manufacture.RecipeIsActual())
            {
                return;
            }


            Debug.Log("Видосик показываем");
        }

        /// <summary>
        /// Computes the time of the last pending craft step as (CalculateSteps − 1) × Duration +
        /// Estimaged; 3 steps, duration 60 and 20 seconds left give 140. With necessarily, the
        /// process at that time is removed. Otherwise a multi-step run is reduced to 120 through
        /// DecreaseProcessByTime, and a single step removes the process at Estimaged.
        /// </summary>
        private void RemoveProcess(bool necessarily)
        {
            var duration = _stations.Current.Manufacture.Duration;
            var estimaged = _stations.Current.Manufacture.Estimaged;
            var nextCheck = (_instance.CalculateSteps - 1) * duration + estimaged;
            if (necessarily)
            {
                _processesManager.RemoveProcessByTime(nextCheck);
            }
            else
            {
                if (_instance.CalculateSteps > 1)
                {
                    _processesManager.DecreaseProcessByTime(nextCheck, nextCheck - estimaged);
                }
                else
                {
                    _processesManager.RemoveProcessByTime(estimaged);
                }
            }
        }

        private void OnCompleteVideo()
        {
        }
    }
}
