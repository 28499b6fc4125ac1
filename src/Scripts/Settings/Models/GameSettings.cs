/*
 * Keeps the player's volume, joystick sensitivity, language, vibration and cell-shading choices in
 * one serializable InnerSettings object, and forwards them to the mixer, joystick, localization
 * and GraphicsSetting. The constructor loads the object stored under "Settings.All" and re-runs
 * the setters, so those services start in the stored state. Setters and toggles change only
 * memory; Save writes the object back and flushes the data service.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Joys;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using DG.Tweening;
using Setting.ScriptableObject;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace Setting.Models
{
	public class GameSettings
	{
		private readonly IDataService _data;
		private readonly AudioMixer _mixer;
		private readonly JoysPlayer _joys;
		private readonly ILocalizationLanguage _localization;
		private readonly GraphicsSetting _graphicsSetting;
		private InnerSettings _settings;


		public float Volume
		{
			get => _settings.Volume;
			set
			{
				_settings.Volume = value;
				// Maps the linear value to decibels, clamped to -80..20. For example, 0.4 gives
				// log10(1)*20 = 0 dB, 1 gives about 8 dB, 4 gives 20 dB, and 0 gives negative
				// infinity, which is clamped to -80.
				_mixer.SetFloat("Volume", Mathf.Clamp(Mathf.Log10(value * 2.5f) * 20, -80,20));
			}
		}

		public float Sensitivity
		{
			get => _settings.Sensitivity;
			set
			{
				_settings.Sensitivity = value;
				_joys.Sensitivity = value;
			}
		}

		public Language Language
		{
			get => (Language)(_settings.Language);
			set
			{
				_settings.Language = (int)Language.Russian;
				_localization.CurrentLanguage = Language.Russian;
			}
		}

		public bool Vibration => _settings.Vibration;
		public bool Graphics => _settings.CellShader;
		
		public GameSettings(
			IDataService data,
			AudioMixer mixer,
			JoysPlayerSettings joysSettings,
			ILocalizationLanguage localization,
			GraphicsSetting graphicsSetting)
		{
			_data = data;
			_mixer = mixer;
			_joys = joysSettings.Joys;
			_localization = localization;
			_graphicsSetting = graphicsSetting;
			Load();
		}

		public void Save()
		{
			_data.SetObject("Settings.All", _settings);
			_data.Save();
		}

		private void Load()
		{
			// When nothing is stored, a fresh object with the field defaults is used, and its
			// language is taken from the localization.
			_settings = _data.GetObject<InnerSettings>("Settings.All", null) ?? new InnerSettings {Language = (int)_localization.CurrentLanguage};
			Debug.Log("GameSettings_language   " + this.Language);
			// These self-assignments run the setters, pushing the loaded values into the joystick
			// and mixer.
			Sensitivity = Sensitivity;
			Volume = Volume;
			Language = Language;
			// Sets the mixer volume once more, 0.01 s later, through a DOTween delayed call.
			DOVirtual.DelayedCall(0.01f, () => Volume = Volume);
			SetGraphics(true);
		}
		
		private void SetGraphics(bool set)
		{
			// Cell shading is applied only in the scene named "Game"; any other scene, or set
			// false, gets the default shader.
			if (set && SceneManager.GetActiveScene().name == "Game")
			{
				_graphicsSetting.SetGraphics(_settings.CellShader);
			}
			else
			{
				_graphicsSetting.SetGraphics(false);
			}
		}

		public void NextLanguage()
		{
			_localization.NextLanguage();
			_settings.Language = (int)_localization.CurrentLanguage;
		}

		public bool SetVibration()
		{
			return _settings.Vibration = !_settings.Vibration;
		}

		public bool SetGraphics()
		{
			_settings.CellShader = !_settings.CellShader;
			_graphicsSetting.SetGraphics(_settings.CellShader);
			return _settings.CellShader;
		}

		public void HandleVibration()
		{
			if (_settings.Vibration)
			{
				Handheld.Vibrate();
			}
		}

		[Serializable]
		public class InnerSettings
		{
			public float Volume = 1;
			public float Sensitivity = 1;
			public bool Vibration;
			public int Language;
			public bool CellShader = true;
		}
	}
}
