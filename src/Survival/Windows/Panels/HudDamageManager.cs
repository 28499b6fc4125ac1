/*
 * Forwards two damage signals to the damage panel: a plain one that carries an amount, and one
 * that also carries the position the blow came from. The handlers are subscribed only between
 * Listen and Unlisten. A flag ensures that repeated calls neither subscribe twice nor unsubscribe
 * twice.
 */
using Acme.Gui.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    // Flashes the HUD when the player is hurt: the whole screen, and the side of the screen the blow came from.
    public class HudDamageManager : IHud
    {
        private readonly UIHudDamagePanel _view;
        private readonly Damage _damage;
        private readonly DamageWithPosition _damageWithPosition;

        /// <summary>
        /// True between Listen and Unlisten; a second Listen returns before adding the same
        /// handlers again.
        /// </summary>
        private bool _listen;

        public HudDamageManager(UIHudDamagePanel view, Damage damage, DamageWithPosition damageWithPosition)
        {
            _view = view;
            _damage = damage;
            _damageWithPosition = damageWithPosition;
        }

        public string Uid => "Damage";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            if (_listen)
            {
                return;
            }

            _listen = true;
            _damage.Listen(OnDamage);
            _damageWithPosition.Listen(OnDamageZone);
        }

        public void Unlisten()
        {
            if (!_listen)
            {
                return;
            }

            _listen = false;
            _damage.Unlisten(OnDamage);
            _damageWithPosition.Unlisten(OnDamageZone);
        }

        private void OnDamage(string kind, int amount)
        {
            _view.OnDamage(amount);
        }

        private void OnDamageZone(string kind, int amount, Vector3 position)
        {
            _view.OnDamageZone(amount, position);
        }
    }
}
