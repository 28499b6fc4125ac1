/*
 * Keeps one screen-space health bar panel for each damageable object and moves the visible panels
 * to follow their objects on each late step. Create gets a new panel from the view and stores it
 * under the object's IDamageView.ViewDamage transform, or under the object's own transform when
 * that is null. Remove finds the key the same way and destroys the panel. Panels start with
 * AvailableToShow false, so LateStep skips them until that flag is set. A panel that can be shown
 * appears only while it is in front of the player and within 20 units of the camera.
 */
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using DamageSystem.HealthBar;
using Spreadsheets.Stepables;
using Survival;
using Survival.Helpers;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;

namespace DamageSystem.HelthBar
{
    public class HealthBarManager : IHud, ILateStepable, IPanel
    {
        private readonly UIHealthBarView _view;
        private readonly Camera _camera;
        private readonly Survival.Views.Movement _player;

        /// <summary>
        /// Keyed by the transform the bar follows. Create uses Dictionary.Add, so creating a second
        /// bar for the same key throws ArgumentException.
        /// </summary>
        private Dictionary<Transform, UIHealthBarPanel> _healthBars;
        /// <summary>
        /// World-space height added above the tracked transform before projecting it to the screen.
        /// It is zero until the first Create sets it to 0.2.
        /// </summary>
        private float _delta;

        public HealthBarManager(
            UIHealthBarView view, 
            Survival.Views.Movement player,
            Camera camera)
        {
            _view = view;
            _player = player;
            _camera = camera;
            _healthBars = new Dictionary<Transform, UIHealthBarPanel>();
        }

        public string Uid => "HealthBars";

        /// <summary>
        /// Reports paused whenever the view's GameObject is inactive.
        /// </summary>
        public bool IsPaused => !_view.IsActive;

        public void LateStep()
        {
            UpdatePositons();
        }
        
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        public UIHealthBarPanel Create(GameObject gameObject)
        {
            var panel = _view.Create();
            var damageViewComponent = gameObject.GetComponent<Interfaces.IDamageView>();
            var key =  damageViewComponent.ViewDamage;
            // Falls back to the object's root transform so the bar still has a key to follow.
            // Remove uses the same fallback, so it finds the same entry.
            if (key == null)
            {
                Debug.LogError("[HealthBarManager] can't find ViewDamage in IDamageView component of " + gameObject.name +
                               "\nattach the health bar directly");
                key = gameObject.transform;
            }

            _healthBars.Add(key, panel);
            _delta = 0.2f;
            // A new bar starts full. The view creates it inactive, and it stays out of position
            // updates until AvailableToShow is set.
            panel.SetNormalizedValue(1);
            panel.AvailableToShow = false;
            return panel;
        }

        public void Remove(GameObject gameObject)
        {
            // Remove returns quietly for a destroyed or null object, or for one without
            // IDamageView.
            if(gameObject == null || gameObject.GetComponent<Interfaces.IDamageView>() == null)
                return;
            
            var damageViewComponent = gameObject.GetComponent<Interfaces.IDamageView>();
            var key =  damageViewComponent.ViewDamage;

            if (key == null)
            {
                key = gameObject.transform;
            }
            
            if (_healthBars.ContainsKey(key))
            {
                _healthBars[key].Destroy();
                _healthBars.Remove(key);
            }
        }
        
        private void UpdatePositons()
        {
            foreach (var bar in _healthBars)
            {
                // Skipping these bars leaves their active state unchanged.
                if(!bar.Value.AvailableToShow) continue;
                
                var delta = bar.Key.position - _player.transform.position;
                // The dot product of the player's forward direction and the unit direction to the
                // bar is positive only when the bar is ahead of the player. A bar directly behind
                // gives -1, and a bar exactly to the side gives 0, which hides it.
                var dot = Vector3.Dot(_player.transform.forward, delta.normalized);
                // Direction is measured from the player, but distance is measured from the camera.
                var distance = Vector3.Distance(_camera.transform.position, bar.Key.position);
                
                if (dot > 0 && distance <= 20)
                {
                    bar.Value.Show(true);
                    
                    // WorldToScreenPoint returns pixel x and y with depth in z. That point becomes
                    // the panel's position.
                    var position = _camera.WorldToScreenPoint(bar.Key.position + Vector3.up * _delta);
                    bar.Value.SetPosition(position);
                }
                else
                {
                    bar.Value.Show(false);
                }
            }
        }
    }
}
