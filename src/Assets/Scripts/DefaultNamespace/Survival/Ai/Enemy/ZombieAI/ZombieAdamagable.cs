/*
 * Zombie version of BaseDamageableView. After death it shows a green loot marker and makes the
 * body bob until it is picked up, firing the matching tutorial start and finish events.
 */
using DG.Tweening;
using Markers.Models;
using Survival.Ai.Enemy;
using Survival.Signals;
using UnityEngine;
using Zenject;
using Survival.Windows;
using EventMessage = Survival.Signals.EventMessage;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieAI
{
    public class ZombieAdamagable : BaseDamageableView
    {
        [Inject] private EventMessage _eventMessage;
        private bool _isFloat;

        public override void CreateMarkerForPickUp()
        {
            if (_model == null)
            {
                Debug.LogError("Set Model for Set Marker");
                return;
            }

            // The marker is created and registered only once. Its id joins the model uid with the
            // instance id, so zombies sharing a model get distinct markers.
            if (_markerForPickUp == null)
            {
                _markerForPickUp = new Marker(_model.Uid + gameObject.GetInstanceID(), "icon_loot_01", transform.position,
                    6, new Color(0.15294118f, 0.654902f, 0.019607844f), new Color(0.15294118f, 0.654902f, 0.019607844f), true,
                     true, true, PickUp);
                _markerForPickUp.IsAlwaysSelect = true;
                _listenMarker.Fire(_markerForPickUp);
            }

            ZombieFloat( 0.03f, 1.5f);
            _eventMessage.Fire("Tutorial06.04", EventMessageType.Start);
        }

        /// <summary>
        /// Moves by delta over the given time, then calls itself with the sign flipped. With 0.03
        /// and 1.5 the body bobs 0.03 up and down every 1.5 s until OnPickup kills the transform's
        /// tweens.
        /// </summary>
        private void ZombieFloat(float delta, float time)
        {
            transform.DOMove(transform.position + Vector3.up * delta, time)
                .OnComplete(() => { ZombieFloat(-delta, time); });
        }

        public override void OnPickup()
        {
            base.OnPickup();
            _eventMessage.Fire("Tutorial06.04", EventMessageType.Finish);
            transform.DOKill();
        }
    }
}
