/*
 * Exit confirmation popup built on the two-button popup; Listen binds close, cancel and ok and
 * moves the window to the end of its parent's children so it draws above sibling windows.
 */
using System;
using UnityEngine;

namespace Survival.Views.UIView
{
using Application = UnityEngine.Application;
    public class UIExitFromGameView : UIPopupWindow2Buttons
    {
        [SerializeField] private GameObject _main;
        [SerializeField] private GameObject _crossPromoMain;

        public override void Listen(Action onClose, Action onCancel, Action onOk)
        {
            _close.Listen(onClose);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
            transform.SetAsLastSibling();
        }

        public void QuitGame()
        {
            // Application.Quit ends the player build; it has no effect in the editor.
            Application.Quit();
        }
    }
}
