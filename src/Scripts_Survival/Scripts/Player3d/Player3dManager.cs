/*
 * Rotates the 3D player preview from touchpad drags: each delta is scaled and added into a yaw
 * angle that is pushed to the view. The second touchpad callback is null, so only one drag axis is
 * used.
 */
using Acme.Gui;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using Zenject;


namespace Survival.Player3d
{
    public class Player3dManager
    {
        private readonly Player3dView _view;

        private const float ROTATE_SPEED = 25f;

        private float _angle;
        
        public Player3dManager(Player3dView view)
        {
            _view = view;
        }

        public void Listen(UITouchpad touchpad)
        {
            touchpad.Listen(OnMoveX, null);
        }

        private void OnMoveX(float delta)
        {
            // e.g. delta 0.2 lowers the angle by 5 degrees; the total is never wrapped, since
            // euler angles accept any degree value.
            _angle -= delta * ROTATE_SPEED;
            _view.SetAngle(_angle);
        }
    }
}
