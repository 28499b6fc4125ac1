/*
 * Unity view for an enemy body. It shows a pickup marker over the corpse and, every frame, resizes
 * and lifts that marker based on the player's distance. It can also sink the body to a shallow
 * depth and bob it there. CreateMarkerForPickUp registers the marker through the listen signal,
 * the marker's callback PickUp fires the pickup signal with this object's drop container, and
 * OnPickup unregisters the marker. Call SetModel before CreateMarkerForPickUp, because the model
 * uid becomes part of the marker id.
 */
using DG.Tweening;
using DropContainers;
using Installers;
using Markers.Models;
using Markers.Signals;
using Survival.Ai.Enemy.Models;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace DamageSystem
{
    public class DamageView : MonoBehaviour, Interfaces.IDamageView
    {
        [SerializeField] protected MarkerSettings _marker;
        [SerializeField] AudioClip _getDamageSound; 
        [Inject] protected ListenMarker _listenMarker;
        [Inject] protected UnlistenMarker _unlistenMarker;
        [Inject] protected Movement _player;
        [Inject] protected OnPickupDropContainer _onPickupDropContainer;
        protected Marker _markerForPickUp;

        protected EnemyModel _model;

        AudioSource _audio;

        /// <summary>
        /// Marker tuning values. Inside minDistance the marker uses maxScale and minDelta; beyond
        /// maxDistance it uses minScale and maxDelta; between the two, ScaleMarker interpolates
        /// linearly.
        /// </summary>
        [System.Serializable]
        public class MarkerSettings
        {
            /// <summary>
            /// This is the anchor the marker follows.
            /// </summary>
            public Transform view;
            public float minDelta;
            public float maxDistance = 10;
            public float maxScale = 1f;
            public float maxDelta = 1f;
            public float minDistance = 5;
            public float minScale = 0.5f;
            public float pickupMarkerRiseUnderCorpse = 1F;
        }

        public virtual void OnDamage()
        {
        }

        public Transform ViewDamage 
        {
            get
            {
                // Only a null settings object throws here. In that case the error is logged and
                // this component's own transform is returned instead.
                try
                {
                    return _marker.view;
                }
                catch (System.NullReferenceException ex)
                {
                    Debug.LogError($"[DamageView] can't find Marker.View in prefab\ndo _marker.view = transform");
                    Debug.LogError(ex.Message);
                    Debug.LogError(ex.StackTrace);
                    return transform;
                }
            }
            
        }

        void PlaySound(AudioClip clip)
        {
            // The AudioSource is looked up once and then cached; if the object has no AudioSource,
            // nothing plays.
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }

            if (_audio != null)
            {
                _audio.PlayOneShot(clip);
            }
        }

        protected void PickUp()
        {
            // Unity's overloaded equality makes `this == null` true once the component is
            // destroyed, so a marker callback that arrives after the corpse is gone just returns.
            if(this == null || gameObject == null) return;
            var dropContainer = gameObject.GetComponent<DropContainerComponent>();
            if (dropContainer == null)
            {
                Debug.LogErrorFormat("[{0}] can't find DropContainerComponent in {1}", GetType(), name);
                return;
            }

            if (_onPickupDropContainer == null)
            {
                Debug.LogErrorFormat("[{0}] _onPickupDropContainer == null in {1}", GetType(), name);
                return;
            }
            _onPickupDropContainer.Fire(dropContainer);
        }

        public void SetModel(EnemyModel model)
        {
            _model = model;
        }

        public virtual void CreateMarkerForPickUp()
        {
            string uid;
            // The marker id is the model uid (or "null" when no model is set) followed by the
            // instance id, so each corpse gets its own id.
            if (_model == null)
            {
                Debug.Log("Set null model for pickup Marker");
                uid = "null";
            }
            else uid = _model.Uid;
            
            // This check stops a second call from registering a duplicate marker.
            if (_markerForPickUp == null)
            {
                _markerForPickUp = new Marker(uid + gameObject.GetInstanceID(), "icon_box", transform.position,
                                              7f, new Color(0.15294118f, 0.654902f, 0.019607844f, 1),
                                              new Color(0.15294118f, 0.654902f, 0.019607844f, 1), true, true, true,
                                              PickUp, false);
                _listenMarker.Fire(_markerForPickUp);
            }
        }

        public virtual void OnPickup()
        {
            // Clearing the field after unregistering lets CreateMarkerForPickUp build a fresh
            // marker later.
            if (_markerForPickUp != null)
            {
                _unlistenMarker.Fire(_markerForPickUp);
                _markerForPickUp = null;
            }
        }

        public void DrownShallowly()
        {
            // The body sinks only when nothing on the Foundation, Station or Default layers lies
            // within 0.3 units of it, so bodies resting on structures stay put.
            var hit = Physics.OverlapSphere(transform.position, 0.3f,
                                            LayerMask.GetMask("Foundation", "Station", "Default"));
            if (hit.Length != 0) return;
            // The body moves to world height -0.4 over 2.5 seconds, then starts bobbing.
            transform.DOMoveY(-0.4f, 2.5f, false)
                     .OnComplete(() => { Float(0.03f, 1.5f); });
        }

        void Float(float delta, float time)
        {
            // Each tween's completion starts the reverse move, so the body alternates +0.03 and
            // -0.03 units every 1.5 seconds without end.
            transform.DOMove(transform.position + Vector3.up * delta, time)
                     .OnComplete(() => { Float(-delta, time); });
        }

        protected virtual void LateUpdate()
        {
            // Runs every frame; ScaleMarker does nothing until a pickup marker exists.
            ScaleMarker(_markerForPickUp, new Vector3(0F, _marker.pickupMarkerRiseUnderCorpse, 0f));
        }
        
        protected void ScaleMarker(Marker marker, Vector3 up)
        {
            if (marker != null)
            {
                float distance = Vector3.Distance(_player.Position, transform.position);
                float scale;
                float delta;

                if (distance <= _marker.minDistance)
                {
                    scale = _marker.maxScale;
                    delta = _marker.minDelta;
                }
                else if (distance >= _marker.maxDistance)
                {
                    scale = _marker.minScale;
                    delta = _marker.maxDelta;
                }
                else
                {
                    // Linear interpolation between the two end points. With the defaults
                    // (distances 5 and 10, scales 1 and 0.5), a distance of 7.5 gives (3.75 - 7.5)
                    // / -5 = 0.75.
                    scale = (-(_marker.minScale - _marker.maxScale) * distance - 
                             (_marker.maxDistance * _marker.maxScale - _marker.minDistance * _marker.minScale)) / 
                            (_marker.minDistance - _marker.maxDistance);
                    
                    // Same line for the offset. With minDelta 0 and maxDelta 1, a distance of 7.5
                    // gives (-7.5 + 5) / -5 = 0.5.
                    delta = (-(_marker.maxDelta - _marker.minDelta) * distance - 
                             (_marker.maxDistance * _marker.minDelta - _marker.minDistance * _marker.maxDelta)) / 
                            (_marker.minDistance - _marker.maxDistance);
                }

                marker.Scale = scale;
                // For the pickup marker, up is the rise setting. With a rise of 1 and a delta of
                // 0.5, the marker sits 0.5 units above the view anchor.
                marker.Position = ViewDamage.position + up * delta;
            }
        }
    }
}
