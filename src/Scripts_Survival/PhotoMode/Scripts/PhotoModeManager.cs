/*
 * Runs the photo-mode window. Opening it pauses the game, logs analytics and switches to the photo
 * camera. The shutter grabs a texture, saves it as raft.jpg in persistent data, reads it back as a
 * sprite and opens the share/save window with callbacks. Save copies the last photo into a
 * download folder, share sends the raft.jpg path, and home leaves the mode and unpauses. Listen
 * must run before input can reach the camera, because it creates the Joystick that the view and
 * CameraManager share.
 */
using UnityEngine;
using System.IO;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Plugins.NativeShare;
using Survival.PhotoMode.Camera;
using Survival.PhotoMode.Camera.Controllers;
using Survival.PhotoMode.Helper;
using Acme.Localization.Controllers;
using Adrvertise;
using Zenject;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;


namespace Survival.PhotoMode
{
    public class PhotoModeManager : AbstractWindowManager
    {
        /// <summary>
        /// Tried in this order by OnSave, which falls back to sharing when neither directory
        /// exists.
        /// </summary>
        private const string Downloads = "/storage/emulated/0/download";
        private const string DownloadsAlternative = "/mnt/sdcard/download";

        private readonly UIPhotoModeView _modeView;
        private readonly OnBack _onBack;
        private readonly CameraManager _cameraManager;
        private readonly FileTexture _fileTexture;
        private readonly LocalizationManager _localizationManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly PauseSettings _pauseSettings;
        private readonly Transitions _transitions;

        /// <summary>
        /// The latest shot, set by OnAction, so later share and save calls act on the most recent
        /// capture.
        /// </summary>
        private string _filename;
        private UnityEngine.Texture2D _photo;

        public PhotoModeManager(UIPhotoModeView modeView, OnBack onBack,
            CameraManager cameraManager, FileTexture fileTexture, 
            LocalizationManager localizationManager, AnalyticsRaft analyticsRaft, 
            Transitions transitions, PauseSettings pauseSettings) : base(modeView)
        {
            _modeView = modeView;
            _onBack = onBack;
            _cameraManager = cameraManager;
            _fileTexture = fileTexture;
            _localizationManager = localizationManager;
            _analyticsRaft = analyticsRaft;
            _transitions = transitions;
            _pauseSettings = pauseSettings;
        }

        public override void Listen()
        {
            // A fresh joystick for each Listen, handed to both sides so that touch input in the
            // view moves the camera.
            var joystick = new Joystick();
            
            _cameraManager.Listen(joystick);
            _modeView.Listen(OnAction, OnHome, joystick);
        }
        
        public override void Show()
        {
            _pauseSettings.Fire(true);
            _analyticsRaft.PhotoOpen();
            _cameraManager.Show(true);
            base.Show();
        }

        private void OnAction()
        {
            _photo = _cameraManager.GetPhoto();
            // The fixed name "raft" with an empty path makes every shot overwrite the same file
            // under persistentDataPath.
            _filename = FileTexture.SaveToJpg(_photo, "raft", string.Empty);
            // The sprite arrives asynchronously, so the preview window opens only after the saved
            // file has been read back.
            _fileTexture.LoadImage(_filename, PhotoReady);
            _analyticsRaft.PhotoCreate();
        }

        private void PhotoReady(Sprite sprite)
        {
            var data = new TwoButtonManager.Data
            {
                Sprite = sprite,
                OnShare = OnShare,
                OnSave = OnSave
            };
            // The signal opens TwoButtonManager, which receives the sprite and both callbacks
            // through Open.
            _transitions.Photo.Fire(data);
        }

        private bool OnSave()
        {
            _analyticsRaft.PhotoDownload();
            
            // If neither folder exists, the photo is shared instead and false is returned, so
            // TwoButtonManager shows no hint.
            var path = Downloads;

            if (!System.IO.Directory.Exists(path))
            {
                path = DownloadsAlternative;
                if (!System.IO.Directory.Exists(path))
                {
                    Debug.LogErrorFormat("[{0}]| can't find path for save photo", GetType());
                    OnShare();
                    return false;
                }
            }
            
            // An empty name gives a timestamped file, so repeated saves to downloads keep separate
            // copies unless they fall in the same second.
            var filename = FileTexture.SaveToJpg(_photo, string.Empty, path);
            // True only when a path came back, since Save returns an empty string on failure.
            return !string.IsNullOrEmpty(filename);
        }

        private void OnShare()
        {
            var caption = _localizationManager.Get("Sharing.Text");
            var title = _localizationManager.Get("Sharing.Header");
            // Shares the persistent-data copy, not any download copy made by OnSave.
            Share.Sharing(title, caption, _filename);
            _analyticsRaft.PhotoShare();
        }

        private void OnHome()
        {
            _onBack.Fire();
            // Back is fired first, then the photo camera is turned off through CameraManager and
            // the pause is released.
            _cameraManager.Show(false);
            _pauseSettings.Fire(false);
        }

        public override void Unlisten()
        {
            _modeView.Unlisten();
        }

        public class Transitions
        {
            /// <summary>
            /// Opener for the preview window, taken from WindowsController and carrying
            /// TwoButtonManager.Data.
            /// </summary>
            public readonly OpenSignal<TwoButtonManager, TwoButtonManager.Data> Photo;

            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                Photo = window.Window<TwoButtonManager, TwoButtonManager.Data>();
            }
        }
    }
}
