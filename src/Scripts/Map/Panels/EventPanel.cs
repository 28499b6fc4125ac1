/*
 * Panel showing a single map event: title and description, hunger and thirst costs, reward icons,
 * and a start, countdown or closed state chosen from whether the event has started and whether the
 * player can travel. SetEvent fills all of this, and Show drives the title and dublon animators.
 * Hide clears the flag that OnEnable checks before replaying Show after the object is reactivated.
 * While a started event is shown, a coroutine counts down to its end time about once per second
 * and then reveals the get-reward button. SetDublon compares the balance with the current event's
 * price to restyle the start button.
 */
using System;
using System.Collections;
using Acme.Gui.Abstractions;
using Acme.Localization.Components;
using Acme.Localization.Controllers;
using Things.Models;
using Other.UISupport;
using Survival.MapEvents;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Map
{
    public class EventPanel : AbstractPanel
    {
        /// <summary>
        /// Resolves reward uids to items, which supply the icons and the click payload.
        /// </summary>
        [Inject]
        private Items _itemsDB;

        [SerializeField]
        private UIDublonView _dublonView;
        [SerializeField]
        private Animator _animTitle;
        [SerializeField]
        private Animator _animDublon;
        [SerializeField]
        private Image[] _required;
        [SerializeField]
        private Text[] _requiredT;
        [SerializeField]
        private Image[] _rewards;
        [SerializeField]
        private UISimpleButton[] _rewardButtons;
        [SerializeField]
        private Image[] _backgrounds;
        [SerializeField]
        private Gradient _gradient;
        [SerializeField]
        private UIDublonView _bank;
        [SerializeField]
        private UIDublonButton _action;
        [SerializeField]
        private UISimpleButton _getReward;
        [SerializeField]
        private UISimpleButton _speedUp;
        [SerializeField]
        private UISimpleButton _close;
        [SerializeField]
        private GameObject _timer;
        [SerializeField]
        private GameObject _closed;
        [SerializeField]
        private Text _text;
        [SerializeField]
        private Text _speedUpText;
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private Text _descriptionText;

        /// <summary>
        /// Hashed once so that animator calls avoid a string lookup on every call.
        /// </summary>
        private readonly int _isEnabled = Animator.StringToHash("IsEnabled");
        private EventData _currentEvent;
        private Coroutine _tickRoutine;
        /// <summary>
        /// True between SetEvent and Hide, which lets OnEnable replay the show animation.
        /// </summary>
        private bool _isSetEvent;

        public void Listen(Action onStartEvent, Action onGetReward, Action onSpeedUp, Action onClose, Action onBank)
        {
            _action.Listen(onStartEvent);
            _getReward.Listen(onGetReward);
            _speedUp.Listen(onSpeedUp);
            _close.Listen(onClose);
            _bank.Listen(onBank);
        }

        public override void Unlisten()
        {
            _action.Unlisten();
            _getReward.Unlisten();
            _speedUp.Unlisten();
            _close.Unlisten();
            _bank.Unlisten();

            // Reward buttons are wired per event in SetEvent, so they are released here rather
            // than in Listen.
            foreach (var button in _rewardButtons)
            {
                button.Unlisten();
            }
        }
        public void SetEvent(string title, string description, EventData e, bool canTravel, Action<Item> onReward)
        {
            // Set before the null check, so a location without an event still replays Show on
            // OnEnable.
            _isSetEvent = true;
            _titleText.text = title;
            _descriptionText.text = description;

            Show();

            // With no event, only the title and description change; the reward and state widgets
            // keep whatever they showed before.
            if (e == null)
            {
                return;
            }

            _currentEvent = e;

            // Loops over the UI slots, so e.Required needs at least _required.Length entries. A
            // cost of zero hides both the icon and the text for that slot.
            for (int i = 0; i < _required.Length; i++)
            {
                if (e.Required[i] == 0)
                {
                    _required[i].enabled = false;
                    _requiredT[i].enabled = false;
                }
                else
                {
                    _required[i].enabled = true;
                    _requiredT[i].enabled = true;
                    // The gradient is sampled at 100 divided by the cost, so higher costs sample
                    // lower points: a cost of 200 samples 0.5 and a cost of 400 samples 0.25.
                    _required[i].color = _gradient.Evaluate(100f / e.Required[i]);
                    _requiredT[i].text = "-" + e.Required[i];
                }
            }

            for (var i = 0; i < _rewards.Length; i++)
            {
                // Each reward uid is looked up by index, so e.Rewards needs at least
                // _rewards.Length entries.
                Item item = _itemsDB.Get(e.Rewards[i]);

                _rewards[i].SetSprite(item.Icon);
                _backgrounds[i].enabled = true;
                _backgrounds[i].SetSprite(item.BackgroundIcon);
                // item is declared inside the loop body, so each lambda captures its own reward.
                _rewardButtons[i].Listen(() => onReward(item));
            }

            // Started and unable to travel: the start button is hidden, and the countdown and
            // speed-up are shown.
            if (e.IsStart && !canTravel)
            {
                _action.Deactive();
                _timer.SetActive(true);
                _closed.SetActive(false);
                _getReward.gameObject.SetActive(false);
                SetSpeedUp(true);
                StartTimer();
            }
            else if (e.IsStart == false && canTravel == true)
            {
                _action.Active();
                _timer.SetActive(false);
                _closed.SetActive(false);
                _getReward.gameObject.SetActive(false);
                SetSpeedUp(false);
                StopTimer();
            }
            else if (e.IsStart == false && !canTravel)
            {
                _action.Deactive();
                _timer.SetActive(false);
                _closed.SetActive(true);
                _getReward.gameObject.SetActive(false);
                SetSpeedUp(false);
                StopTimer();
            }
        }

        private void Show()
        {
            _animTitle.SetBool(_isEnabled, true);
            _animDublon.SetBool(_isEnabled, true);
        }

        private void SetSpeedUp(bool cond)
        {
            _speedUp.gameObject.SetActive(cond);
            _speedUpText.gameObject.SetActive(cond);
        }

        public void Hide()
        {
            _animTitle.SetBool(_isEnabled, false);
            _animDublon.SetBool(_isEnabled, false);
            _isSetEvent = false;
        }

        private void StartTimer()
        {
            // Stopping first keeps at most one countdown running when SetEvent is called again.
            StopTimer();
            _tickRoutine = StartCoroutine(Tick());
        }

        private IEnumerator Tick()
        {
            // EndTime counts seconds from DateTime's default value, the form MapEventsManager
            // stores, so adding it to new DateTime() rebuilds the local end moment.
            var end = new DateTime().AddSeconds(_currentEvent.EndTime);
            _getReward.gameObject.SetActive(false);

            while (DateTime.Now.CompareTo(end) < 0)
            {
                var time = end - DateTime.Now;

                // Hours appear only while at least one remains: 1h 5m 3s shows 01:05:03, and 4m 9s
                // shows 04:09.
                if (time.Hours > 0)
                {
                    _text.text = $"{time.Hours:D2}:{time.Minutes:D2}:{time.Seconds:D2}";
                }
                else
                {
                    _text.text = $"{time.Minutes:D2}:{time.Seconds:D2}";
                }

                // The display refreshes about once per second, so the switch to the reward can
                // trail the real end by up to a second.
                yield return new WaitForSeconds(1f);
            }

            // Reached once the end has passed: the countdown and speed-up are hidden and the
            // reward can be claimed.
            _timer.SetActive(false);
            _getReward.gameObject.SetActive(true);
            SetSpeedUp(false);
            _tickRoutine = null;
        }

        private void StopTimer()
        {
            // Null until a countdown has started, and again after Tick runs to completion.
            if (_tickRoutine != null)
            {
                StopCoroutine(_tickRoutine);
            }
        }

        public void SetDublon(int dublon)
        {
            _dublonView.SetDublon(dublon);

            if (_currentEvent == null)
            {
                return;
            }

            // A balance below the price shows the closed style. An equal or higher balance opens
            // the button, so 12 dublons against a price of 12 opens it.
            if (dublon < _currentEvent.DublonPrice)
            {
                _action.Close(_currentEvent.DublonPrice);
            }
            else
            {
                _action.Open(_currentEvent.DublonPrice);
            }
        }

        private void OnEnable()
        {
            // Skips the show animation until an event has been set, and again after Hide.
            if (_isSetEvent == false)
            {
                return;
            }

            Show();
        }
    }
}
