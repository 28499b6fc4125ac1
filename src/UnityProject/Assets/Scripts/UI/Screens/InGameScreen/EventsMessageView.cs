/*
 * Shows a single in-game event banner by fading a CanvasGroup with DOTween, and it is driven
 * entirely by injected signals that Awake subscribes to and Dispose unsubscribes from when the
 * level unloads. The current message's name and type decide what happens on screen changes and on
 * pause. A Start message persists until a Finish with the same name arrives. Timer and Status
 * messages show for a fixed time and then clear the name. An Alert plays an animator trigger
 * instead of the fade.
 */
using System;
using System.Collections;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using DG.Tweening;
using LoadLevelManager.Signals;
using Other.UISupport;
using Save;
using Survival.Signals;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.EventsMessage
{
	public class EventsMessageView : MonoBehaviour
	{
		/// <summary>
		/// Holds the message being shown. An empty Name together with the None type means no
		/// message; the timed callbacks clear only Name, so Type keeps its last value.
		/// </summary>
		private class Message
		{
			public string Name;

			public EventMessageType Type;

			public Message()
			{
				Name = string.Empty;
				Type = EventMessageType.None;
			}
		}

		/// <summary>
		/// Static handle, assigned in Awake, so it refers to the most recently awakened view.
		/// </summary>
		public static EventsMessageView Instance;

		[SerializeField]
		private Text _text1;

		[SerializeField]
		private Text _text2;

		[SerializeField]
		private CanvasGroup _canvasGroup;

		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private EventMessage _eventMessage;

		[Inject]
		private LocalizationSignal.OnLanguageChanged _languageChanged;

		[Inject]
		private Consume _onConsume;

		[Inject]
		private Pause _onPause;

		[Inject]
		private UnloadLevel _unloadLevel;

		[Inject]
		private ScreenStateChange _screenStateChange;

		private Message _currentMessage;

		private ScreenState _currentScreenState;

		private Animator _animator;

		private Image _image;

		private bool _visible;

		private Tweener _hide;

		private Tweener _show;

		private bool _isPause;

		/// <summary>
		/// Set by ToolBroke and used by the next Timer message that is actually shown, which then
		/// clears it; if that message is skipped, the item stays set.
		/// </summary>
		private Item _item;

		/// <summary>
		/// Seconds that Timer and Status messages stay visible before they are hidden.
		/// </summary>
		private float _duration = 8f;

		private void Awake()
		{
			Instance = this;
			_animator = GetComponent<Animator>();
			_image = GetComponent<Image>();
			_languageChanged.Listen(OnLanguage);
			// Each Listen here has a matching Unlisten in Dispose, which runs when the level is
			// unloaded.
			_unloadLevel.Listen(Dispose);
			_currentMessage = new Message();
			_screenStateChange.Listen(OnScreenStateChange);
			_eventMessage.Listen(OnEvent);
			_onPause.Listen(OnPause);
		}

		private void Dispose()
		{
			Hide();
			_languageChanged.Unlisten(OnLanguage);
			_unloadLevel.Unlisten(Dispose);
			_eventMessage.Unlisten(OnEvent);
			_onPause.Unlisten(OnPause);
			_screenStateChange.Unlisten(OnScreenStateChange);
		}

		private void OnLanguage()
		{
			try
			{
				// While the view is inactive nothing is re-localized; the next OnEvent rebuilds
				// the text anyway.
				if (!(base.gameObject == null) && base.gameObject.activeInHierarchy)
				{
					if (_currentMessage == null)
					{
						Debug.LogErrorFormat("[{0}] _currentMessage == null", GetType());
					}
					else
					{
						// An empty name means there is no message, or a timed message has expired,
						// so there is nothing to translate again.
						if (_currentMessage.Name == string.Empty)
						{
							return;
						}
						string key = "EventMessage." + _currentMessage.Name;
						// Both texts get the same string, because whichever of them is enabled
						// must follow the new language.
						_text1.text = _localizationManager.Get(key);
						_text2.text = _localizationManager.Get(key);
					}
				}
			}
			catch (NullReferenceException ex)
			{
				Debug.LogErrorFormat("[{0}] OnLanguage| {1}", GetType(), ex.Message);
			}
		}

		private void OnScreenStateChange(ScreenState screenState)
		{
			_currentScreenState = screenState;
			// On the General screen a Start message comes back and Timer or Status messages are
			// dropped; Alert and None are left as they are. Any other screen hides the banner.
			if (_currentScreenState == ScreenState.General)
			{
				if (_currentMessage.Type == EventMessageType.Start)
				{
					Show();
				}
				if (_currentMessage.Type == EventMessageType.Timer || _currentMessage.Type == EventMessageType.Status)
				{
					Hide();
				}
			}
			else
			{
				Hide();
			}
		}

		private void OnPause(bool cond)
		{
			_isPause = cond;
			// Pausing hides the banner, and resuming restores only a persistent Start message;
			// Show also refuses to run while _isPause is set.
			if (cond)
			{
				Hide();
			}
			else if (_currentMessage.Type == EventMessageType.Start)
			{
				Show();
			}
		}

		private void ClearMessage()
		{
			_currentMessage.Name = string.Empty;
			_currentMessage.Type = EventMessageType.None;
		}

		private void SetMessage(string name, EventMessageType type)
		{
			_currentMessage.Name = name;
			_currentMessage.Type = type;
		}

		/// <summary>
		/// The stored item's localized name fills the {0} placeholder of the ToolBrokes text, so
		/// "{0} broke" with the name Axe becomes "Axe broke".
		/// </summary>
		public void ToolBroke(Item item)
		{
			_item = item;
			OnEvent("ToolBrokes", EventMessageType.Timer);
		}

		private void OnEvent(string message, EventMessageType type)
		{
			if (SaveGameManager.SandboxEnabled)
			{
				return;
			}
			string key = "EventMessage." + message;
			key = _localizationManager.Get(key);
			// A localized value of "-" marks a message that must not appear. Because this check
			// runs before the switch, it also blocks Finish messages for that key.
			if (key == "-")
			{
				return;
			}
			_text1.transform.localPosition = Vector3.zero;
			switch (type)
			{
				// Start always replaces the current message. Off the General screen the text is
				// set but the fade waits for OnScreenStateChange.
				case EventMessageType.Start:
					SetMessage(message, type);
					key = "EventMessage." + _currentMessage.Name;
					SetText1(_localizationManager.Get(key));
					if (_currentScreenState == ScreenState.General)
					{
						Show();
					}
					break;
				case EventMessageType.Finish:
					// Only a Finish naming the current message hides it; a Finish for any other
					// event is ignored.
					if (_currentMessage.Name == message)
					{
						Hide();
						ClearMessage();
					}
					break;
				case EventMessageType.Timer:
					// Timer messages never overwrite a persistent Start message. Off the General
					// screen the text is set but not shown.
					if (_currentMessage.Type != EventMessageType.Start)
					{
						SetMessage(message, type);
						key = "EventMessage." + _currentMessage.Name;
						key = _localizationManager.Get(key);
						if (_item != null)
						{
							string arg = _localizationManager.Get(_item.Uid.Uid, "Name", false);
							key = string.Format(key, arg);
							_item = null;
						}
						SetText1(key);
						if (_currentScreenState == ScreenState.General)
						{
							Show(_duration, delegate
							{
								_currentMessage.Name = string.Empty;
							});
						}
					}
					break;
				case EventMessageType.Alert:
					// Alert ignores the screen state and pause and even replaces a Start message.
					// It becomes visible immediately through alpha and the animator, and
					// CoroutineAlert clears the name after 3.5 s.
					SetMessage(message, type);
					key = _localizationManager.Get("EventMessage." + _currentMessage.Name);
					SetText1(key);
					_canvasGroup.alpha = 1f;
					_animator.SetTrigger("Alert");
					StartCoroutine(CoroutineAlert(3.5f));
					break;
				case EventMessageType.Status:
					// Status expects a name of the form prefix.suffix. For example, "Hunger.50"
					// shows the localized "EventMessage.Hunger" followed by the raw "50". It is
					// shown on every screen: with text1 and the image on General, and with text2
					// without the image elsewhere.
					if (_currentMessage.Type != EventMessageType.Start)
					{
						SetMessage(message, type);
						key = "EventMessage." + _currentMessage.Name.Split('.')[0];
						key = _localizationManager.Get(key) + _currentMessage.Name.Split('.')[1];
						_animator.SetTrigger("Appear");
						if (_currentScreenState == ScreenState.General)
						{
							SetText1(key);
						}
						else
						{
							SetText2(key);
						}
						Show(_duration, delegate
						{
							_currentMessage.Name = string.Empty;
						});
					}
					break;
			}
		}

		/// <summary>
		/// Uses text1 with the background image and forces its colour back to white.
		/// </summary>
		private void SetText1(string text)
		{
			_text2.enabled = false;
			_text1.enabled = true;
			_text1.text = text;
			_text1.color = Color.white;
			_image.enabled = true;
		}

		/// <summary>
		/// Uses text2 and hides the background image.
		/// </summary>
		private void SetText2(string text)
		{
			_text1.enabled = false;
			_text2.enabled = true;
			_text2.text = text;
			_image.enabled = false;
		}

		private bool Show()
		{
			if (_isPause)
			{
				return false;
			}
			// Finishing any running fade-in first stops tweens from stacking. _visible only
			// becomes true once the fade completes.
			if (_show != null)
			{
				_show.Kill(true);
			}
			_show = _canvasGroup.DoAlpha(1f, 0.5f).OnComplete(delegate
			{
				_visible = true;
			});
			return true;
		}

		private void Show(float duration, Action onHide)
		{
			// Stopping all coroutines cancels a pending timed hide, and also a running
			// CoroutineAlert, so the newest timer wins.
			StopAllCoroutines();
			StartCoroutine(Coroutine(duration, onHide));
		}

		private IEnumerator Coroutine(float duration, Action onHide)
		{
			Show();
			yield return new WaitForSeconds(duration);
			Hide();
			onHide();
		}

		/// <summary>
		/// Changes only the _visible flag and the name; the alpha set by the Alert branch is not
		/// faded here.
		/// </summary>
		private IEnumerator CoroutineAlert(float duration)
		{
			_visible = true;
			yield return new WaitForSeconds(duration);
			_visible = false;
			_currentMessage.Name = string.Empty;
		}

		private bool Hide()
		{
			// Completes the previous fade-out before starting a new one, in the same way as Show.
			if (_hide != null)
			{
				_hide.Kill(true);
			}
			_hide = _canvasGroup.DoAlpha(0f, 0.5f).OnComplete(delegate
			{
				_visible = false;
			});
			return true;
		}
	}
}
