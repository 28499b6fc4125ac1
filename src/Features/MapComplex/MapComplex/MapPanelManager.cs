/*
 * Drives the map panel: it pans the map camera from touchpad drags, keeping it inside the
 * generator's island bounds inset by a border, and turns map clicks into actions. Show sets the
 * pulse, hooks the map window click handlers, subscribes to the player-on-island signal once,
 * wires the touchpad and buttons, then animates the camera to the player. Close undoes that wiring
 * and fires OnBack; the home button, a swim to an island and a border click all end in it. Border,
 * island and anchor clicks are ignored while more than two windows are open.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.GlobalMap.MapView.MapWindowInterface;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.GlobalMap.MapView.PopWindows;
using Survival.Signals;
using Survival.Windows;
using Survival.Windows.Panels;
using Survival.Islands.Data;
using Zenject;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapComplex
{
    public class MapPanelManager : IPanel
    {
        /// <summary>
        /// Camera units moved per unit of touchpad value; the camera moves against the drag, so a
        /// value of 0.2 shifts it by -6.7.
        /// </summary>
        private const float SPEED_MOVE_CAMERA = 33.5F;
        
        private readonly MapPanelView _view;
        private readonly MapIslandGenerator _mapIslandGenerator;
        private readonly MapWindowManager _mapWindowManager;
        private readonly OnBack _onBack;
        private readonly OpenStation _openStation;
        private readonly HudControlsManager _hudControlsManager;
        private readonly GlobalMapManager _globalMapManager;
        private readonly PlayerOnIsland _playerOnIsland;
        
        private readonly Transitions _transitions;
        private readonly WindowsController _windowsController;
        private readonly UIMapMover _uiMapMover;

        /// <summary>
        /// Records whether PlayerSwimToIsland is subscribed, so repeated Show calls subscribe it
        /// once and Close unsubscribes only what was subscribed.
        /// </summary>
        private bool _playerOnIslandListen;
        
        public MapPanelManager(
            MapPanelView view, 
            MapIslandGenerator mapIslandGenerator,
            MapWindowManager mapWindowManager,
            OnBack onBack, 
            OpenStation openStation, 
            HudControlsManager hudControlsManager,
            GlobalMapManager globalMapManager,
            PlayerOnIsland playerOnIsland,
            Transitions transitions,
            WindowsController windowsController,
            UIMapMover uiMapMover)
        {
            _view = view;
            _mapIslandGenerator = mapIslandGenerator;
            _mapWindowManager = mapWindowManager;
            _onBack = onBack;
            _openStation = openStation;
            _hudControlsManager = hudControlsManager;
            _globalMapManager = globalMapManager;
            _playerOnIsland = playerOnIsland;
            _transitions = transitions;
            _windowsController = windowsController;
            _uiMapMover = uiMapMover;

            // Hands the view's animated camera move to the generator, so it can pan the map camera
            // through the same tween.
            _mapIslandGenerator.SetMoveCametaTo(_view.MoveToCameraPosition);
        }
        
        public string Uid => "MapPanel";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Show()
        {
            _mapIslandGenerator.SetPulse();
            _mapWindowManager.Listen(OnBorderClick, OnIslandClick, OnAnchorClick);
            _mapWindowManager.Show();
            
            if (!_playerOnIslandListen)
            {
                _playerOnIsland.Listen(PlayerSwimToIsland);
                _playerOnIslandListen = true;
            }

            // Must run before MoveToPlayerPosition, because this overload locates the map camera
            // and the view's camera moves do nothing while it is unset.
            _view.Listen(OnMoveX, OnMoveY);
            _view.Listen(Close, OnSettings);
            
            MoveToPlayerPosition();
        }

        public void Listen()
        {
        }

        /// <summary>
        /// The view's Unlisten body is empty; input is released by UnlistenOnClose inside Close.
        /// </summary>
        public void Unlisten()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// Pan bounds are the generator's extent pulled inward by KoefBorder times SizeView; for
        /// example, a max of (100, 80) with an inset of (10, 5) gives (90, 75).
        /// </summary>
        Vector2 MaxCoords => _mapIslandGenerator.MaxCoords() - _uiMapMover.KoefBorder * _uiMapMover.SizeView;
        Vector2 MinCoords => _mapIslandGenerator.MinCoords() + _uiMapMover.KoefBorder * _uiMapMover.SizeView;

        private void PlayerSwimToIsland(bool swim, Index index)
        {
            if (!swim) return;
            Close();
        }

        /// <summary>
        /// At or past xMax, a negative value (which would push the camera further right) snaps it
        /// to xMax instead; the same holds at xMin with a positive value. The check comes before
        /// the move, so one step can pass a bound: from 89 with xMax 90 and value -0.1 the camera
        /// lands at 92.35, and the next step that way snaps it to 90.
        /// </summary>
        private void OnMoveX(float value)
        {
            var xMax = MaxCoords.x;
            var xMin = MinCoords.x;
            
            if (_view.GetCameraX() >= xMax && value < 0F)
            {
                _view.SetCameraPosition(xMax, _view.GetCameraY());
                return;
            }
            
            if (_view.GetCameraX() <= xMin && value > 0F)
            {
                _view.SetCameraPosition(xMin, _view.GetCameraY());
                return;
            }
            
            _view.MoveCamera(-value * SPEED_MOVE_CAMERA, 0F);
        }
        
        /// <summary>
        /// Same clamping as OnMoveX, applied to the y axis.
        /// </summary>
        private void OnMoveY(float value)
        {
            var yMax = MaxCoords.y;
            var yMin = MinCoords.y;
            
            if (_view.GetCameraY() >= yMax && value < 0F)
            {
                _view.SetCameraPosition(_view.GetCameraX(), yMax);
                return;
            }
            
            if (_view.GetCameraY() <= yMin && value > 0F)
            {
                _view.SetCameraPosition(_view.GetCameraX(), yMin);
                return;
            }
            
            _view.MoveCamera(0F, -value * SPEED_MOVE_CAMERA);
        }

        private void MoveToPlayerPosition()
        {
            var pos = _mapIslandGenerator.GetPlayerPosition();
            _view.MoveToCameraPosition(pos);
        }

        /// <summary>
        /// Releases the touchpad and buttons and tells the map window manager before firing OnBack;
        /// Show wires them again on the next open.
        /// </summary>
        public void Close()
        {
            _view.UnlistenOnClose();

            if (_playerOnIslandListen)
            {
                _playerOnIsland.Unlisten(PlayerSwimToIsland);
                _playerOnIslandListen = false;
            }
            
            _mapWindowManager.OnClose();
            _onBack.Fire();
        }

        private void OnSettings()
        {
            _transitions.Settings.Fire();
        }

        private void OnBorderClick(int region)
        {

            if (IsOneWindowOpened()) return;
            
            Debug.Log("region =" + region);
            // Takes the first scene station whose Station is Radar and opens it after closing the
            // map; if there is none, the map closes and Radar crafting is requested.
            var stations = MonoBehaviour.FindObjectsOfType(typeof(Survival.Components.UIStationComponent));
            
            foreach (Survival.Components.UIStationComponent item in stations)
            {
                
                if (item.Station.Equals("Radar"))
                {
                    Close();
                    _openStation.Fire(item);
                    return;
                }
            }

            Close();
            _hudControlsManager.OnCrafting("Radar");
        }
        
        
        private void OnIslandClick(Index index)
        {
            
            if (IsOneWindowOpened()) return;

            Debug.Log("click on island " + index.Archipelago + "." + index.Island);            
            _globalMapManager.TryVisitIsland(index);
        }

        /// <summary>
        /// Returns true once more than two windows are open, which makes the click handlers return
        /// early.
        /// </summary>
        private bool IsOneWindowOpened()
        {
            return _windowsController.OpenWindows() > 2;
        }

        private void OnAnchorClick(int index)
        {
            if (IsOneWindowOpened()) return;
            
            Debug.Log("Click on anchor = " + index);
            _transitions.AnchorSwim.Fire(index);
        }
        
        /// <summary>
        /// Window-open signals fired by the panel: AnchorSwim opens the anchor swim window with the
        /// clicked anchor index, and Settings opens the pause window.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<Survival.GlobalMap.MapView.PopWindows.AnchorSwimManager, int> AnchorSwim;
            public readonly OpenSignal<Survival.Windows.PauseManager> Settings;
            public Transitions(WindowsController windows)
            {
                AnchorSwim = windows.Window<Survival.GlobalMap.MapView.PopWindows.AnchorSwimManager, int>();
                Settings = windows.Window<Survival.Windows.PauseManager>();
            }
        }
    }
}
