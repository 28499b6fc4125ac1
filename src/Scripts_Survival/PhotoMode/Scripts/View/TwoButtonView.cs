/*
 * Sliding window that shows the captured picture with share, save and close buttons. It plays a
 * hint animation through an Animator on the same GameObject. Listen wires the three buttons and
 * the base window's close handling to the given actions, and Unlisten releases the buttons.
 */
using UnityEngine;
using System;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine.UI;


namespace Survival.PhotoMode.View
{
    public class TwoButtonView : SlidingWindowPrefab
    {
        [SerializeField] private UISimpleButton _share;
        [SerializeField] private UISimpleButton _save;
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private Image _picture;

        private Animator _hint;

        private void Awake()
        {
            // Looked up once; if it is missing, an error is logged and ShowHint does nothing.
            _hint = GetComponent<Animator>();
            if (_hint == null)
                Debug.LogErrorFormat("[{0}] can't find animator!", GetType());
        }

        public void Listen(Action onShare, Action onSave, Action onClose)
        {
            _save.Listen(onSave);
            _share.Listen(onShare);
            _close.Listen(onClose);
            // onClose is also passed to the base window's ListenClose, so the close button and the
            // window's own close path lead to the same action.
            ListenClose(onClose);
        }

        public void SetImage(Sprite sprite)
        {
            _picture.sprite = sprite;
        }

        public void ShowHint()
        {
            if (_hint == null)
                return;
            
            // The Animator controller needs a trigger parameter named "Show" for this to play.
            _hint.SetTrigger("Show");
        }

        public override void Unlisten()
        {
            _save.Unlisten();
            _share.Unlisten();
            _close.Unlisten();
        }
    }
}
