/*
 * Window manager for the map scene that composes the side panel, camera, event panel and location
 * markers. Show parents those panels under the map view. Listen subscribes them, logs
 * first-session analytics, may start the update announcement and opens the privacy window while
 * permission is unrecorded. It then focuses the last active location, or "Raft", which fires
 * ZoomIn. ZoomIn and ZoomOut come from map signals and hand control between the markers and the
 * active location with its event panel. Both do nothing while a camera shot plays.
 */
using System;
using System.Diagnostics;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Joys;
using Plugins.Extensions.CrossPromoModule.CrossPromoWindow;
using Survival.Controllers;
using UnityEngine;
using LoadLevelManager;
using Acme.Cloud.DataService.Interfaces;
using Zenject;
using Screen = UnityEngine.Screen;
using Survival.Windows;

namespace Survival.Map
{
    /// <summary>
    /// Менеджер карты.
    /// </summary>
    public class MapManager : AbstractWindowManager, IDisposable, IOpen<string>
    {
        private readonly MapView _view;
        private readonly AnalyticsManager _analytics;
        private readonly MapSignals.LookAt _lookAt;
        private readonly Statistics.StatisticsManager _statistics;
        private readonly EventPanelManager _eventPanel;
        private readonly SidePanelManager _sidePanel;
        private readonly MapCameraManager _cameraManager;
        private readonly AnnounceManager _announce;
        private readonly MarkerManager _locations;

        private readonly MapSignals.ZoomIn _zoomIn;
        private readonly MapSignals.ZoomOut _zoomOut;
        private readonly PlayerManager _playerManager;
        private readonly JoysPlayer _joys;
        private readonly IDataService _service;
        private readonly ExitFromGameManagerForMap _exitFromGameManager;
        private readonly LevelManager _levelManager;
        private readonly CrossPromoWindowStarter _crossPromoWindowStarter;

        private string _lastScene;

        /// <summary>
        /// The last zoomed-in location. It is kept after zooming out, so the next Listen refocuses
        /// it.
        /// </summary>
        private ILocation _active;

        private bool _isCrosspromAlreadyStarted;
        
        private readonly Transitions _transitions;

        public MapManager(Statistics.StatisticsManager statistics, MapView view,  AnalyticsManager analytics, MapSignals.LookAt lookAt, MapSignals.ZoomIn zoomIn, MapSignals.ZoomOut zoomOut, MarkerManager locations, PlayerManager playerManager, IDataService service, EventPanelManager eventPanel, SidePanelManager sidePanel, MapCameraManager cameraManager, AnnounceManager announce, Transitions transitions, ExitFromGameManagerForMap  exitFromGameManager, LevelManager levelManager, CrossPromoWindowStarter crossPromoWindowStarter) : base(view)
        {
            _statistics = statistics;
            _view = view;
            _analytics = analytics;
            _lookAt = lookAt;
            _zoomIn = zoomIn;
            _zoomOut = zoomOut;
            _locations = locations;
            _playerManager = playerManager;
            _eventPanel = eventPanel;
            _sidePanel = sidePanel;
            _cameraManager = cameraManager;
            _announce = announce;
            _service = service;
            _transitions = transitions;
            _exitFromGameManager = exitFromGameManager;
            _levelManager = levelManager;

            _crossPromoWindowStarter = crossPromoWindowStarter;
            
            // Runs once per instance when Zenject constructs the manager, not on each Show.
            Other.TimeManager.OpenWindow();//-->>>> Открытия окна для остановки формирования времени

        }
        
        public override void Show()
        {
            // The sub-panels are parented under the map view before the base class shows the
            // window.
            _sidePanel.Attach(_view.transform);
            _cameraManager.Attach(_view.transform);
            _eventPanel.Attach(_view.transform);
            
            base.Show();
        }

        public override void Listen()
        {
            UnityEngine.Debug.Log("Survival.Map---MapManager.Listen=============>  " + _view.name);
            _view.Listen(OnExitFromGame);

            // Logged only when the local launch count is zero and no global entry exists.
            if (_statistics.Get("player.gameLaunch") == 0 && _statistics.GetGlobalEntry("player.gameLaunch") == null)
            {
                _analytics.Event("game.session.start.first");
            }
            
            _zoomIn.Listen(ZoomIn);
            _zoomOut.Listen(ZoomOut);
            _sidePanel.Listen();
            _cameraManager.Listen();
            _locations.Listen();
            
            
            // The announcement starts from the second launch on. A total of 2 initializes it, and
            // a total of 1 does not.
            if (_statistics.GetEntry("player.gameLaunch").Total >= 2)
            {
               _announce.Initialize();           
            }
            

            // The privacy window opens on every Listen until the data service returns true for
            // "IsPermissionShow".
            if (!_service.GetBool("IsPermissionShow"))
            {
                _transitions.Privacy.Fire();
            }
            
            // The ZoomIn subscription above must come before this, because Focus fires the ZoomIn
            // signal handled by ZoomIn below.
            _locations.Focus(_active != null ? _active.Uid : "Raft");

        }
        

        public override void Unlisten()
        {
            // Undoes the subscriptions made in Listen for the view, signals, side panel, camera
            // and markers.
            _view.Unlisten();
            _zoomIn.Unlisten(ZoomIn);
            _zoomOut.Unlisten(ZoomOut);
            _sidePanel.Unlisten();
            _cameraManager.Unlisten();
            _locations.Unlisten();
        }
        
        private void ZoomIn(ILocation location)
        {
            // Zoom requests are dropped while a camera shot plays.
            if (_cameraManager.IsPlaying)
            {
                return;
            }

            _cameraManager.ZoomIn(location);
            // The zoom-out button is enabled only for returning players who did not arrive from
            // the "Splash" scene.
            _cameraManager.ActiveZoomButton(!_playerManager.IsNewPlayer && _levelManager.LastScene != "Splash");

            _active = location;
            // Hiding the markers also makes MarkerManager ignore marker clicks until ZoomOut shows
            // them again.
            _locations.ShowMarkers(false);
            _active.Listen();
            _active.SetState(true);
            // The event panel is subscribed before Open so its callbacks are wired when the event
            // content appears. The location's uid is used as the event uid.
            _eventPanel.Listen();
            _eventPanel.Open(location.Uid);
        }

        private void ZoomOut()
        {
            if (_cameraManager.IsPlaying)
            {
                return;
            }

            // With no location ever focused, there is nothing to undo.
            if (_active == null)
            {
                return;
            }

            // Reverses ZoomIn: camera out, markers shown, the location unsubscribed and
            // deactivated, the event panel hidden then unsubscribed. _active is kept.
            _cameraManager.ZoomOut();
            _locations.ShowMarkers(true);
            _active.Unlisten();
            _active.SetState(false);
            _eventPanel.Hide();
            _eventPanel.Unlisten();
        }
        
        #region GameExit
        private void OnExitFromGame()
        {
            _exitFromGameManager.Show();
        }

        #endregion

        public void Dispose()
        {
        }


        public void Open(string panel)
        {
        }

        /// <summary>
        /// Holds the open signal for the privacy-update window, which Listen fires.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PrivacyUpdateManager> Privacy ;

            public Transitions(WindowsController window)
            {
                Privacy = window.Window<PrivacyUpdateManager>();
            }
        }
    }
}
