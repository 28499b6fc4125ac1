/*
 * Shows one localized text message on screen, faded in and out through a canvas group alpha and
 * driven by signals. A show is ignored while a message is visible or still fading in. The message
 * key and values are kept so a language change can re-render the text. On level unload it hides
 * the message and drops all its signal subscriptions.
 */
using System;
using System.Collections.Generic;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using DG.Tweening;
using global::Other.UISupport;
using LoadLevelManager.Signals;
using Object = UnityEngine.Object;
using Survival.Views.TextMessage;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.TextMessage
{
	public class UITextMessage : MonoBehaviour
	{
		[SerializeField]
		private CanvasGroup _canvasGroup;

		[SerializeField]
		private Text _text;

		[Inject]
		private Survival.Signals.TextMessageSignals _signals;

		[Inject]
		private UnloadLevel _unloadLevel;

		private Queue<Func<bool>> _showQueue = new Queue<Func<bool>>();
		private Queue<Func<bool>> _hideQueue = new Queue<Func<bool>>();

		/// <summary>
		/// Set only when the fade-in completes and cleared as soon as a hide starts.
		/// </summary>
		private bool _visible;

		[Inject]
		private LocalizationSignal.OnLanguageChanged _languageChanged;

		[Inject]
		private LocalizationManager _localizationManager;

		private bool _awaitHide;
		private Tweener _hide;
		private Tweener _show;
		/// <summary>
		/// Localization key and format values of the current message, reused by OnLanguage.
		/// </summary>
		private string _domain;
		private object[] _values;

		/// <summary>
		/// Alpha saved by OnTimeHide and restored after the delay.
		/// </summary>
		private float _savedAlpha;

		private void Awake()
		{
			_languageChanged.Listen(OnLanguage);
			_unloadLevel.Listen(Dispose);
			_signals.Show
			        .Listen(OnShow);
			_signals.Hide
			        .Listen(OnHide);
			_signals.TimeHide
			        .Listen(OnTimeHide);
		}

		/// <summary>
		/// Also unsubscribes itself from the unload signal, so it runs once for each Awake.
		/// </summary>
		private void Dispose()
		{
			Hide();

			_languageChanged.Unlisten(OnLanguage);
			_signals.Show
			        .Unlisten(OnShow);
			_signals.Hide
			        .Unlisten(OnHide);
			_signals.TimeHide
			        .Unlisten(OnTimeHide);
			
			_unloadLevel.Unlisten(Dispose);
		}

		private void Start()
		{
			// As the first sibling it draws beneath the other children of its parent. Alpha 0
			// keeps it invisible until a Show.
			transform.SetAsFirstSibling();
			_canvasGroup.alpha = 0;
		}

		/// <summary>
		/// Re-renders the current message in the new language. It skips the update when nothing has
		/// been shown yet.
		/// </summary>
		private void OnLanguage()
		{
			if(string.IsNullOrEmpty(_domain))
			{
				return;
			}

			if(_text == null)
			{
				return;
			}

			_text.text = _localizationManager.GetText(_domain,
			                                          _values);
		}

		private void OnShow(string obj,
		                    object[] values)
		{
			Show(obj,
			     values);
		}

		/// <summary>
		/// Returns false and drops the request while a message is visible or fading in. A second
		/// message therefore waits for no one and is lost.
		/// </summary>
		private bool Show(string obj,
		                  object[] values)
		{
			if(_visible ||
			   _show != null && _show.IsActive())
			{
				return false;
			}

			_domain = obj;
			_values = values;
			_text.text = _localizationManager.GetText(obj,
			                                          values);
			Show();
			return true;
		}

		private void Show()
		{
			// Kills any running tween, such as a fade-out, so the fade-in starts from the current
			// alpha.
			_canvasGroup.DOKill();
			_show = _canvasGroup.DoAlpha(1,
			                             0.5f)
			                    .OnComplete(delegate
			                                {
				                                _visible = true;
			                                });
		}

		private void OnHide()
		{
			Hide();
		}

		/// <summary>
		/// Returns false when nothing is shown or fading in, or when a fade-out already runs.
		/// Otherwise it cancels the fade-in and fades to 0 over 0.5 s.
		/// </summary>
		private bool Hide()
		{
			if(!_visible && !(_show != null && _show.IsActive()) ||
			   _hide != null && _hide.IsActive())
			{
				return false;
			}

			_canvasGroup.DOKill();
			_hide = _canvasGroup.DoAlpha(0,
			                             0.5f);
			_visible = false;
			return true;
		}

		/// <summary>
		/// Blanks the message instantly for time seconds, then restores the alpha it had. Show and
		/// Hide tweens are not stopped here.
		/// </summary>
		private void OnTimeHide(float time)
		{
			_savedAlpha = _canvasGroup.alpha;
			_canvasGroup.alpha = 0;
			DOVirtual.DelayedCall(delay: time,
			                      callback: delegate
			                                {
				                                _canvasGroup.alpha = _savedAlpha;
			                                });
		}
	}
}
