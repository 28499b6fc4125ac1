/*
 * Raft location on the map. Like the other locations, it forwards attach, detach, position and
 * state to its injected view. Its button hides the map view, plays a video and loads the "Game"
 * scene. Listen also sets the button's name key, which needs the view to be a RaftLocationView.
 */
using Survival.Views.UIPanels;
using Acme.Gui.Interfaces;
using Other;
using UnityEngine;
using Zenject;

namespace Survival.Map
{
    /// <summary>
    /// Локация плота.
    /// </summary>
    public class RaftLocationController : ILocation,IPanel
    {
        private readonly LocationView _view;

        private readonly Loading _loading;
        private readonly MyVideoPlayer _videoPlayer;

        public RaftLocationController(
            [Inject(Id = "Raft")] LocationView view,
            Loading loading, 
            MyVideoPlayer videoPlayer
            )
        {
            _view = view;
            _loading = loading;
            _videoPlayer = videoPlayer;
        }

        public string Uid => "Raft";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnButton);
            // The cast throws InvalidCastException if the view bound under "Raft" is not a
            // RaftLocationView.
            var buttonText = SetButtonUid();
            ((RaftLocationView) _view).SetButtonName(buttonText);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public Vector3 GetPosition()
        {
            return _view.GetPosition();
        }

        private string SetButtonUid()
        {
            return "StartNewGame";
        }


        public void OnButton()
        {
            // FindObjectOfType searches the loaded scene, and the null check lets the button work
            // even when no MapView is present.
            var mapView = GameObject.FindObjectOfType<MapView>();
            
            if (mapView != null)
            {
                mapView.gameObject.SetActive(false);
            }
            
            // LoadGameLevel is handed to the video player as its callback rather than called here.
            _videoPlayer.ShowVideo(LoadGameLevel);
            
            
        }

        private void LoadGameLevel()
        {
            _loading.LoadScene("Game");
        }

        public void SetState(bool state)
        {
            _view.SetState(state);
        }
    }
}
