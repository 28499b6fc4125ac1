/*
 * Shows the countdown of a trip to an island and offers to skip it by video, by dublons, or free
 * before the tutorial is done. SetTimer and Listen prepare a trip. Update then refreshes the
 * price, the visible buttons and the mm:ss text each frame until time runs out or a skip succeeds.
 * Both paths go through Close, which closes the window at once unless SetFastMoved marked the trip
 * short; a short trip keeps the window open with a go-to-island button that closes it.
 */
using Advertising.Enums;
using DefaultNamespace;
using Acme.Analytics;
using Acme.Gui;
using Acme.Localization.Controllers;
using Dublons.Signals;
using InteractableInterface.Signals;
using Plugins.Extensions.Acme.Utils;
using Survival.Controllers;
using Survival.Widgets.UI.Button;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Islands.View.Windows.View {
  public class SwimIslandWindow : MonoBehaviour {
    [Inject]
    private LocalizationManager _localization;

    [Inject]
    private AdvertiseShow _advertise;

    [Inject]
    private Boat _boat;

    [Inject]
    private AnalyticsManager _analytics;

    [Inject]
    private Adrvertise.AnalyticsRaft _analyticsRaft;

    [Inject]
    private PlayerManager _player;

    [Inject]
    private DublonSignals _dublonsSignals;

    [Inject]
    private UpdateInterfaceTree _updateTree;

    [SerializeField]
    private GameObject _body;

    [SerializeField]
    private Text _time;

    [Header("Ускорение")]
    [SerializeField]
    private UISimpleButton _videoAcc;

    [SerializeField]
    private UISimpleButton _coinsAcc;

    [SerializeField]
    private UISimpleButton _freeAcc;

    [SerializeField]
    private UISimpleButton _goIsland;

    [SerializeField]
    private Text _textCost;

    private System.Action _onClose;
    private bool _isFastMovedOnIsland = false;
    private float _timeSwim;
    private float _pauseTime;
    private int _costAcceleration;
    private bool _stop;

    /// <summary>
    /// The end is stored as an absolute realtimeSinceStartup value, and the body shows only for
    /// trips over 10 seconds, so 8 hides it and 30 shows it.
    /// </summary>
    public void SetTimer(int time) {
      _timeSwim = time + Time.realtimeSinceStartup;
      _body.SetActive(time > 10);
    }

    /// <summary>
    /// Under 2 seconds, Close keeps the window open and waits for the go-to-island button.
    /// </summary>
    public void SetFastMoved(int time) {
      _isFastMovedOnIsland = (time < 2);
    }

    private void Update() {
      // Close sets _stop and Listen clears it, so the timer and buttons freeze once the trip ends
      // or is skipped.
      if ( _stop ) {
        return;
      }

      GetCost();

      _videoAcc.gameObject.SetActive(_advertise.IsVideoReady() && _costAcceleration > 0);
      _coinsAcc.gameObject.SetActive(TutorDone() && _costAcceleration > 0);
      _freeAcc.gameObject.SetActive(!TutorDone() && _costAcceleration > 0);

      // Remaining time is truncated and clamped at zero; for example, 125.7 seconds left gives
      // 125, shown as 02:05.
      var delta = (int) (_timeSwim - Time.realtimeSinceStartup);
      if ( delta < 0 ) {
        delta = 0;
      }

      var timeToMin = delta / 60;
      var timeToSec = delta % 60;
      _time.text = timeToMin.ToString("D2") + ":" + timeToSec.ToString("D2");

      if ( delta == 0 ) {
        Close();
      }
    }

    private bool TutorDone() {
      return Quests.EventQuestStarter.TutorialDone;
    }

    public void Pause() {
      _pauseTime = Time.realtimeSinceStartup;
    }

    public void Resume() {
      // The paused span pushes the end later, so a 15 second pause moves a deadline at 200 to 215.
      // Pause must run first, since _pauseTime is read as is.
      _timeSwim = (Time.realtimeSinceStartup - _pauseTime) + _timeSwim;
    }

    private void Start() {
      transform.parent = FindObjectOfType<UIHudController>().transform;
    }

    private void GetCost() {
      // Cost.GetInt turns the remaining seconds into the skip price, and a price of 0 or less
      // hides all three skip buttons.
      _costAcceleration = Cost.GetInt(_timeSwim - Time.realtimeSinceStartup);
      _textCost.text = _costAcceleration.ToString();
    }

    public void Listen(System.Action onClose) {
      _onClose = onClose;
      _videoAcc.Listen(OnVideo);
      _coinsAcc.Listen(OnCoins);
      _freeAcc.Listen(OnFree);
      _goIsland.gameObject.SetActive(false);
      _goIsland.Listen(CloseWindow);
      _stop = false;

      DOVirtual
        .DelayedCall(
          1f,
          () => { _updateTree.Fire(); }
        );
    }

    private void OnFree() {
      _analyticsRaft.OnTutorialEvent("island.travel.speedup");
      _analyticsRaft.OnIslandSpeedup("free");
      Close();
    }

    private void OnCoins() {
      // With too few dublons the tap does nothing. Otherwise Close is handed to DublonSubtract as
      // a callback rather than called directly.
      if ( _player.GetPlayerJson().Dublon < _costAcceleration ) {
        return;
      }

      _analytics.Event("coin.button.click");
      if ( !TutorDone() ) {
        _analyticsRaft.OnTutorialEvent("island.travel.speedup");
      }

      _analyticsRaft.OnIslandSpeedup("coins");
      _dublonsSignals.DublonSubtract.Fire(_costAcceleration, Close, null, "island_travel");
    }

    private void OnVideo() {
      _advertise.ShowVideo("travel", OnComleteVideo, null);
    }

    private void OnComleteVideo(Result result) {
      // Only a Finished video grants the skip, and any other result leaves the timer running.
      if ( result != Result.Finished ) {
        return;
      }

      _analyticsRaft.OnIslandSpeedup("video");
      Close();
    }

    private void Close() {
      _stop = true;
      if ( !_isFastMovedOnIsland ) {
        CloseWindow();
      }

      if ( _goIsland.gameObject.activeSelf ) {
        return;
      }

      _coinsAcc.gameObject.SetActive(false);
      _videoAcc.gameObject.SetActive(false);
      _goIsland.gameObject.SetActive(true);
      _analyticsRaft.OnIslandComplete();
    }

    private void CloseWindow() {
      _onClose?.Invoke();
      // Cleared right after the call, so a repeated CloseWindow does not run the callback twice.
      _onClose = null;
      gameObject.SetActive(false);
      Unlisten();
    }

    public void Unlisten() {
      _onClose = null;
      if ( _videoAcc != null ) {
        _videoAcc.Unlisten();
      }

      if ( _coinsAcc != null ) {
        _coinsAcc.Unlisten();
      }

      if ( _goIsland != null ) {
        _goIsland.Unlisten();
      }
    }
  }
}
