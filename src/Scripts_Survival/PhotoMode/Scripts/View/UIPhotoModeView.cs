/*
 * Photo-mode screen view. A move stick and a look touchpad feed the shared Joystick axes, and the
 * shutter and home buttons call the manager's actions. Listen fetches the input components from
 * the assigned GameObjects and connects them. Unlisten stops both inputs and releases the move
 * stick and the buttons.
 */
using System;
using Acme.Gui.Abstractions;
using UnityEngine;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Survival.PhotoMode.Camera.Controllers;
using Acme.Interfaces;
using Acme.Joys;


namespace Survival.PhotoMode
{
    public class UIPhotoModeView : AbstractWindowPrefab
    {
        [SerializeField] private GameObject _move;
        [SerializeField] private GameObject _look;
        [SerializeField] private UISimpleButton _action;
        [SerializeField] private UISimpleButton _home;

        public UITouchpad LookTouchpad { get; private set; }
        public UIStick MoveTouchpad { get; private set; }

        public void Listen(
            Action onAction,
            Action onHome,
            Joystick joystick)
        {
            MoveTouchpad = _move.GetComponent<UIStick>();
            if (_move == null) return;
            
            LookTouchpad = _look.GetComponent<UITouchpad>();
            if (_look == null) return;
            
            // The stick's two callbacks drive Sideways and UpDown, which SphereMove turns into
            // orbit spin and tilt.
            MoveTouchpad.Listen(
                joystick.Sideways.Set,
                joystick.UpDown.Set);
            
            // The look touchpad drives Yaw and Pitch; SphereMove uses Pitch for the shoulder
            // distance.
            LookTouchpad.Listen(
                joystick.Yaw.Set,
                joystick.Pitch.Set);
            
            _action.Listen(onAction);
            _home.Listen(onHome);
        }

        public override void Unlisten()
        {
            // Both inputs are stopped, but only the move stick is detached through IJoypad below.
            MoveTouchpad.StopMove();
            LookTouchpad.StopMove();
            UnlistenIJoypad(_move);
            _action.Unlisten();
            _home.Unlisten();
        }

        private void UnlistenIJoypad(GameObject joystick)
        {
            // Unity's bool conversion also treats a destroyed GameObject as missing.
            if (!joystick)
            {
                Debug.LogErrorFormat("[{0}] gameObject == null", GetType());
                return;
            }

            var iJoypad = joystick.GetComponent<IJoypad>();
            if (iJoypad == null)
            {
                Debug.LogErrorFormat("[{0}] IJoypad == null in {1}", GetType(), joystick.name);
                return;
            }
            
            iJoypad.Unlisten();
        }
    }
}
