/*
 * Plays an intro video with a skip button and then runs a caller-supplied callback, at most
 * AMOUNT_SHOW times per saved profile. ShowVideo calls the callback at once, without playback,
 * when the saved version string equals a fixed value or the saved show count already reaches
 * AMOUNT_SHOW. Otherwise it enables the target camera and starts the player. The video ends either
 * when Update sees the player stop after having played or when the skip button is pressed. Both
 * ways go through EndShow, which increments and saves the show count through IDataService.
 */
using System;
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.Video;
using Zenject;

namespace Other
{
    [RequireComponent(typeof(VideoPlayer))]
    public class MyVideoPlayer : MonoBehaviour
    {
        [SerializeField] private UISimpleButton _skipButton;
        [SerializeField] private GameObject _splashImage;

        private VideoPlayer _videoPlayer;
        [Inject] private IDataService _dataService;

        private bool _startPlay;
        private Action _onEnd;
        public const string SAVE_KEY = "my.video.showed";
        private const int AMOUNT_SHOW = 1;
        

        private void Awake()
        {
            _videoPlayer = GetComponent<VideoPlayer>();
            _videoPlayer.targetCamera.enabled = false;
            _skipButton.gameObject.SetActive(false);
            _splashImage.SetActive(false);
        }
        
        public void ShowVideo(Action onEnd = null)
        {
            Debug.Log("Other----MyVideoPlayer=========> " + _videoPlayer.gameObject.name);
            // && binds tighter than ||, so a matching version alone skips the video, and the count
            // is read only when its key exists.
            if (_dataService.GetString("Save.Version").Equals("1.45")||
                _dataService.Has(SAVE_KEY) && _dataService.GetInt(SAVE_KEY) >= AMOUNT_SHOW)
            {
                onEnd?.Invoke();
            }
            else
            {
                _onEnd = onEnd;
                _skipButton.gameObject.SetActive(true);
                _skipButton.Listen(EndShow);
                _videoPlayer.targetCamera.enabled = true;
                _videoPlayer.Play();
            }
        }

        private void Update()
        {
            if (_videoPlayer.isPlaying)
            {
                // _startPlay keeps Update from ending the show on frames before the player
                // actually starts, while isPlaying is still false.
                _startPlay = true;
                return;
            }

            if (_startPlay && !_videoPlayer.isPlaying)
            {
                EndShow();
            }
        }

        private void EndShow()
        {
            _splashImage.SetActive(true);
            _skipButton.Unlisten();
            _skipButton.Deactivate();
            _videoPlayer.Stop();
            _videoPlayer.targetCamera.enabled = false;
            // Clearing _startPlay stops Update from calling EndShow again on later frames.
            _startPlay = false;
            IncShow();
            _onEnd?.Invoke();
        }

        private void IncShow()
        {
            // Defaults to 0 when nothing is saved, so the first finished show stores 1, which
            // meets AMOUNT_SHOW and suppresses later shows.
            var show = _dataService.GetInt(SAVE_KEY, 0); 
            show++;
            _dataService.SetInt(SAVE_KEY, show);
            _dataService.Save();
        }
    }
}
