/*
 * A panel view with a main button and an optional new-year button. Listen, Unlisten and Show each
 * check the new-year button for null before using it.
 */
using Acme.Gui.Abstractions;
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.SpecialOfferModul
{
    public class SpecialOfferIconPanel : AbstractPanel
    {
        [SerializeField] private UISimpleButton _button;
        [SerializeField] private UISimpleButton _newYearButton;

        /// <summary>
        /// This reads activeSelf, so it can be true while a parent object is inactive.
        /// </summary>
        public bool IsActive => gameObject.activeSelf;

        public void Listen(Action onClick, Action onClickNewYear = null)
        {
            _button.Listen(onClick);
            // The new-year button is subscribed only when both the button and a handler exist.
            if (_newYearButton != null && onClickNewYear != null)
            {
                _newYearButton.Listen(onClickNewYear);
            }
        }

        public void Unlisten()
        {
            _button.Unlisten();
            if (_newYearButton != null)
            {
                _newYearButton.Unlisten();
            }
        }

        public void Show(bool buttonVisible, bool newYearVisible)
        {
            if(gameObject == null)
            {
                return;
            }

            // The panel object is activated on every call, even when both buttons end up hidden.
            gameObject.SetActive(true);
            if (_button.gameObject != null)
            {
                _button.gameObject.SetActive(buttonVisible);
            }

            // Skipping a missing new-year button lets this panel work on prefabs that lack one.
            if (_newYearButton != null && _newYearButton.gameObject != null)
            {
                _newYearButton.gameObject.SetActive(newYearVisible);
            }
        }
    }
}
