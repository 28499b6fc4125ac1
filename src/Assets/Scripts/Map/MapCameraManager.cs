/*
 * Moves the map camera by playing timeline assets on a PlayableDirector. Element 0 is played after
 * the Dummy is moved to a location, and element 1 is played to zoom back out. IsPlaying blocks new
 * shots until a DOTween delayed call, timed to the director's duration, clears it, and MapManager
 * checks the flag before zooming. Listen routes misclicks and the view's zoom-out button to the
 * ZoomOut signal, and sends the view's start button to a video followed by loading the "Game"
 * scene.
 */
using Acme.Gui.Interfaces;
using Acme.Helpers;
using Acme.Joys;
using Survival.Windows;
using Survival.Views.UIPanels;
using Acme.Utils;
using Other;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Zenject;
using DG.Tweening;

namespace Survival.Map
{
    /// <summary>
    /// Менеджер камеры.
    /// </summary>
    public class MapCameraManager:IPanel
    {
        /// <summary>
        /// Знак окончания видео.
        /// </summary>
        public bool IsPlaying { get; private set; }

        private readonly CameraPanel _view;
        private readonly PlayableDirector _playableDirector;
        private readonly TimelineAsset[] _timeLines;
        private readonly Dummy _dummy;
        private readonly JoysPlayer _joys;
        private readonly MapSignals.ZoomOut _zoomOut;
        private readonly MapSignals.Misclick _misclick;
        private readonly Loading _loading;
        private readonly MyVideoPlayer _videoPlayer;

        private CameraShot _currentShot;
        /// <summary>
        /// True between ZoomIn and ZoomOut. ZoomOut ignores calls while it is false.
        /// </summary>
        private bool _zoom;
        /// <summary>
        /// Set by ActiveZoomButton and gates whether a misclick zooms out.
        /// </summary>
        private bool _zoomOutActive;

        public MapCameraManager(CameraPanel view, PlayableDirector playableDirector,
            TimelineAsset[] timeLines, Dummy dummy, JoysPlayerSettings joysSettings, MapSignals.ZoomOut zoomOut, MapSignals.Misclick misclick, Loading loading, MyVideoPlayer videoPlayer)
        {
            _view = view;
            _playableDirector = playableDirector;
            _timeLines = timeLines;
            _dummy = dummy;
            _joys = joysSettings.Joys;
             _zoomOut = zoomOut;
             _misclick = misclick;
             _loading = loading;
             _videoPlayer = videoPlayer;
            
             // Runs once, when Zenject constructs the manager, not on each Attach or Listen.
             _view.Init(_joys);
             

        }

        public void Listen()
        {
            _misclick.Listen(OnMissClick);
            _view.Listen(OnZoomOut, StartGame);
        }

        private void StartGame()
        {
            _videoPlayer.ShowVideo(LoadGameLevel);
        }

        private void LoadGameLevel()
        {
            _loading.LoadScene("Game");
        }


        public void Unlisten()
        {
            _view.Unlisten();
            _misclick.Unlisten(OnMissClick);
        }

        /// <summary>
        /// Фокусировка на локации.
        /// </summary>
        public void ZoomIn(ILocation location)
        {
            if (location == null)
            {
                return;
            }

            // The dummy moves and the close timeline plays only when the shot is not already
            // close. A ZoomIn while already close still disables scrolling and sets the flag.
            if (_currentShot != CameraShot.Close)
            {
                _dummy.SetPosition(location.GetPosition());
                PlayCamera(_timeLines[0]);
                _currentShot = CameraShot.Close;
            }

            _view.DisableScroll();
            _zoom = true;
        }

        /// <summary>
        /// Отмена фокусировки на локации.
        /// </summary>
        public void ZoomOut()
        {
            // Returns while a shot is playing or when not zoomed in, so the far timeline is not
            // replayed.
            if (IsPlaying || !_zoom)
            {
                return;
            }

            PlayCamera(_timeLines[1]);
            _currentShot = CameraShot.Far;
            _view.EnableScroll();
            _zoom = false;

        }

        /// <summary>
        /// Изменяет активность кнопки Zoom.
        /// </summary>
        public void ActiveZoomButton(bool active)
        {
            _zoomOutActive = active;
            _view.ActiveZoomButton(active);
        }

        private void OnMissClick()
        {
            // A misclick zooms out only while the zoom button is active. The button itself fires
            // unconditionally.
            if (_zoomOutActive) _zoomOut.Fire();
        }
        
        
        private void OnZoomOut()
        {
           _zoomOut.Fire();
        }

        private void PlayCamera(TimelineAsset asset)
        {
            if (IsPlaying) return;

            IsPlaying = true;
			// Hold keeps the timeline's last frame after it ends, so the camera stays at the
			// shot's final pose.
			_playableDirector.Play(asset, DirectorWrapMode.Hold);

            // The duration is in seconds. For example, a 1.5-second timeline clears IsPlaying 1.5
            // seconds later through Hold.
            DOVirtual.DelayedCall((float)_playableDirector.duration, Hold);
        }

        private void Hold()
        {
            IsPlaying = false;
        }

        public string Uid => "CameraManager";
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }
    }
}
