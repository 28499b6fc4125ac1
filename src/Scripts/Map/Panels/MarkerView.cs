/*
 * World-space marker for one location. Set places it ten units above the location and stores the
 * location's uid, and clicks then report that uid to the Listen callback. Show animates the marker
 * in or out.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Map
{
    public class MarkerView : MonoBehaviour
    {
        [SerializeField]
        private UIWorldButton _button;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Animator _animator;

        public string Uid { get; private set; }

        public void Listen(Action<string> onButton)
        {
            // Uid is read when the click happens, so calling Set after Listen still reports the
            // new uid.
            _button.Listen(() => onButton(Uid));
        }

        public void Unlisten()
        {
            _button.Unlisten();
        }

        public void SetIcon(Sprite sprite)
        {
            _icon.sprite = sprite;
        }

        public void Show(bool state)
        {
            _animator.SetBool("IsEnabled", state);
        }

        public void Set(ILocation location)
        {
            transform.position = location.GetPosition() + Vector3.up * 10f;
            Uid = location.Uid;
        }
    }
}
