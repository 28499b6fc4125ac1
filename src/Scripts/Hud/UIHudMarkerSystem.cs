/*
 * Keeps one UIMarkerPanel per marker uid and places each on screen relative to the main camera.
 * Markers arrive through OnCreate and leave through OnRemove; LateUpdate, acting on every second
 * call, decides per marker whether to hide it or hand it to DrawMarker, which projects it to
 * screen, pins it inside the edge bounds when it is behind the camera and always visible, or
 * deactivates it. Pause and shark-attack signals hide markers in bulk, with enemy-icon markers
 * exempt during an attack. Any activation change sets a flag that fires the interface-tree update
 * after 50 physics steps.
 */
using Acme.Gui.Abstractions;
using DG.Tweening;
using InteractableInterface.Signals;
using Other.UISupport;
using UnityEngine;
using Zenject;
using Observer;
using Observer.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Utils;
using InteractableInterface.StandartView;
using Markers.Models;
using Other;
using Survival;
using Survival.Ai.Enemy.Models;
using Survival.Widgets.UI.Button;
using Survival.GlobalMap.Data;
using Survival.Models;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Widgets.UI;
using Debug = UnityEngine.Debug;

namespace Markers
{
    public class UIHudMarkerView : AbstractPanel
    {
        [SerializeField] private UIMarkerPanel _marker;

        [Inject] private Movement _movement;
        [Inject] private UiPointer _uiPointer;
        [Inject] private UpdateInterfaceTree _updateInterfaceTree;
        [Inject] private Pause _pause;
        [Inject] private SharkAttacked _sharkAttacked;
        [Inject] private Survival.Views.UIHudControlsPanel _controlsPanel;
        [Inject] private EnemyModels _enemyModels;
        [Inject] private ObserverManager _observerManager;

        /// <summary>
        /// _markers and _objects are kept together: a marker enters both in OnCreate, and since
        /// _objects is keyed by Uid, two markers with the same Uid cannot both be shown.
        /// </summary>
        private List<Marker> _markers = new List<Marker>();
        private Dictionary<string, UIMarkerPanel> _objects = new Dictionary<string, UIMarkerPanel>();
        /// <summary>
        /// Filled only for Bubble markers, which is why GetTimer and NormalTime are reached only on
        /// Bubble paths.
        /// </summary>
        private Dictionary<Marker, Data> _data = new Dictionary<Marker, Data>();

        /// <summary>
        /// Long entries taken from a station instance: durations and timestamps indexed by the same
        /// recipe number, plus the entry holding the active recipe index, where -1 means none.
        /// </summary>
        private class Data
        {
            public LongEntry[] Durations;
            public LongEntry[] TimeStamps;

            public LongEntry Recipe;
        }

        private Transform _player;
        private Vector3 _lookDirection;
        private Vector3 _uiDirection;
        private Vector3 _vector3;

        private Vector3 _vector3Max;
        private Vector3 _vector3Min;

        private float _vectorLenght;
        private float _circleRad;
        private float _dot;

        private bool _update;
        private Camera _cam;

        private Coroutine _routineWaitUpdate;

        private bool _isPause;
        private bool _isAttack;
        private bool _needUpdateInterface;
        private int _delayUpdateInterface;

        private string _selectedMarker;

        private IObserverLite<Position> _playerPosition;

        /// <summary>
        /// Subscribing in Awake lets pause or attack signals fired before Start still set the
        /// flags; OnDestroy removes both subscriptions.
        /// </summary>
        private void Awake()
        {
            _playerPosition = _observerManager.GetObserver<Position>("PlayerPosition");
            _pause.Listen(Pause);
            _sharkAttacked.Listen(SharkAttacked);
        }

        private void Start()
        {
            _cam = Camera.main;
            _player = _cam.transform;
            
            var size = _marker.Size / 2;
            
            _vector3Max = _uiPointer.UiPosition + new Vector3(_uiPointer.UiPosition.x - size,_uiPointer.UiPosition.y - size,0);
            _vector3Min = _uiPointer.UiPosition - new Vector3(_uiPointer.UiPosition.x - size,_uiPointer.UiPosition.y - size,0);

            // Squared distance from the UI centre to the max corner; DrawMarker compares squared
            // lengths against it, so no square root is needed.
            _circleRad = (_vector3Max - _uiPointer.UiPosition).sqrMagnitude;

            // Re-parented under the controls panel at sibling index 2, which fixes its draw order
            // among that panel's children.
            this.transform.SetParent(_controlsPanel.transform);
            this.transform.SetSiblingIndex(2);
        }

        public void OnCreate(Marker marker)
        {
            // Unity's overloaded null check catches a destroyed view, since signals can still
            // arrive after destruction.
            if (this == null || gameObject == null)
            {
                return;
            }
            if (marker == null)
            {
                Debug.LogErrorFormat("[{0}] in OnCreate marker is null", GetType());
                return;
            }

            if (_marker == null)
            {
                Debug.LogErrorFormat("[{0}] _marker == null", GetType());
                return;
            }

            // Duplicate creation is ignored both for the same instance and for a different marker
            // sharing its Uid.
            if (_markers.Contains(marker))
            {
                return;
            }

            if (_objects.ContainsKey(marker.Uid))
            {
                return;
            }

            var obj = Instantiate(_marker, transform, false);

            var interactableMarker = obj.transform.GetComponent<InteractableComponentMarker>();
            if (interactableMarker == null)
            {
                Debug.LogErrorFormat("[{0}] can't find InteractableComponentMarker in objPanel {1}", GetType(), obj.name);
                return;
            }
            interactableMarker.SetComponentUid(marker);

            obj.SetIcon(marker.Icon);
            obj.SetRomb(marker.NewRomb);

            // Pure white icon colors are replaced with grey (191, 191, 191) and written back into
            // the marker itself.
            if (marker.IconColor == Color.white)
            {
                marker.IconColor = new Color32(191, 191, 191, 255);
            }

            obj.SetColor(marker.IconColor, marker.CircleColor);

            // Pulsing markers start selected, and the marker's IsAlwaysSelect is copied onto the
            // component.
            if (marker.IsPulse)
            {
                interactableMarker.Select();
                interactableMarker.IsAlwaysSelect = marker.IsAlwaysSelect;
            }

            if (!marker.WithFinger)
            {
                obj.ShowFinger(false);
            }

            // A missing button is logged, but the marker is still registered, only without click
            // handling.
            UISimpleButton button = obj.GetComponent<UISimpleButton>();
            if (button == null)
            {
                Debug.LogErrorFormat("[{0}] can't find UISimpleButton in objPanel {1}", GetType(), obj.name);
            }
            else
            {
                if (marker.OnClick != null)
                {
                    button.Listen(marker.OnClick);
                }
                if (marker.OnClickWithUID != null)
                {
                    button.Listen(marker.OnClickWithUID, marker.Uid);
                }
            }
            
            _objects.Add(marker.Uid, obj);
            _markers.Add(marker);
            // Bubble markers must be StationMarker instances whose data has an entry keyed
            // "Recipie", or First throws; entries whose keys contain Duration or Timestamp become
            // the per-recipe arrays in data order.
            if (marker.MarkerType == Marker.Type.Bubble)
            {
                var statiomMarker = (StationMarker)marker;
                
                var inst = statiomMarker.Instance;
                var durations = inst.Data.Where(le => le.Key.Contains("Duration")).ToArray();
                var times = inst.Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
                var recipe = inst.Data.First(le => le.Key.Equals("Recipie"));
                _data[marker] = new Data {Durations = durations, TimeStamps =  times, Recipe = recipe};
            }

            // A marker created mid-pause or mid-attack starts hidden, matching markers already
            // hidden by the bulk handlers.
            if (_isPause || (_isAttack && !IsEnemyMarker(marker)))
            {
                DisableMarker(marker.Uid, true);
            }
        }

        public void ChangeMarker(string uid, string newRomb)
        {
            if (!_objects.TryGetValue(uid, out var marker))
            {
                return;
            }

            // The stored panel can be a destroyed object, which Unity's null check reports as
            // null.
            if (marker != null)
            {
                marker.SetRomb(newRomb);
            }
        }

        public void ChangeMarkerColor(string uid, Color color)
        {
            if (!_objects.TryGetValue(uid, out var marker))
            {
                return;
            }

            if (marker != null)
            {
                marker.SetColor(color, Color.red);
            }
        }

        /// <summary>
        /// Removal is by marker instance, not Uid: a different Marker object with the same Uid does
        /// nothing.
        /// </summary>
        public void OnRemove(Marker marker)
        {
            if (!_markers.Contains(marker))
                return;

            _markers.Remove(marker);
            if (_objects[marker.Uid] == null)
                return;
            _objects[marker.Uid].Destroy();
            _objects.Remove(marker.Uid);
        }

        public void LateUpdate()
        {
            if (_isPause)
            {
                return;
            }
            // The toggle halves the work: markers are repositioned on every second call only.
            _update = !_update;
            if (!_update)
                return;
            foreach (var marker in _markers)
            {
                // During an attack non-enemy markers are skipped rather than hidden, since
                // SharkAttacked has already hidden them.
                if (_isAttack && !IsEnemyMarker(marker))
                {
                    continue;
                }

                if (marker.Hide)
                {
                    DisableMarker(marker.Uid, false);
                    continue;
                }
                var distance = Vector3.Distance(_player.position, marker.Position);

                // Island markers ignore distance and Less entirely; they are drawn only while the
                // player is at sea.
                if (marker.MarkerType == Marker.Type.Island)
                {
                    if (_playerPosition.Value != Position.Ocean)
                    {
                        DisableMarker(marker.Uid, false);
                        continue;
                    }

                    DrawMarker(marker);

                    continue;
                }
                
                // Example: with DrawDistance 10 and Less false, a player 4 away sees it hidden and
                // 12 away sees it drawn; with Less true it is drawn at 4 and hidden at 12, unless
                // it is a Bubble at sea with an active recipe.
                if (!marker.Less)
                {
                    if (distance < marker.DrawDistance)
                    {
                        DisableMarker(marker.Uid, false);
                        continue;
                    }
                    DrawMarker(marker);
                }
                else
                {
                    if (distance > marker.DrawDistance)
                    {
                        // GetTimer returns a single space when no recipe is running, so distant
                        // bubbles with nothing to show are hidden.
                        if (marker.MarkerType == Marker.Type.Default || (marker.MarkerType == Marker.Type.Bubble && (_playerPosition.Value != Position.Ocean || GetTimer(marker) == " ")))
                        {
                            DisableMarker(marker.Uid, false);
                            continue;
                        }
                    }
                    
                    DrawMarker(marker);
                }
            }
        }

        private void FixedUpdate()
        {
            if (_needUpdateInterface)
            {
                UpdateInterface();
            }
        }

        /// <summary>
        /// Counts physics steps while a change is pending, so the tree is fired once after 50 steps
        /// rather than per activation change; ten toggles in one frame still cause one Fire.
        /// </summary>
        private void UpdateInterface()
        {
            _delayUpdateInterface++;
            if (_delayUpdateInterface < 50)
            {
                return;
            }

            _delayUpdateInterface = 0;
            _needUpdateInterface = false;
            _updateInterfaceTree.Fire();
        }
        
        private bool IsEnemyMarker(Marker marker)
        {
            // Enemy markers are those whose icon matches any enemy model's MarkerIcon; an empty
            // icon never counts.
            if (string.IsNullOrEmpty(marker.Icon))
            {
                return false;
            }
            foreach (var value in _enemyModels.GetAll())
            {
                if (marker.Icon == value.MarkerIcon)
                {
                    return true;
                }
            }
            return false;
        }

        private void Pause(bool pause)
        {
            // Pause is ignored during an attack, so the attack's hiding rules stay in force.
            if (_isAttack)
            {
                return;
            }
            _isPause = pause;
            foreach (var marker in _markers)
            {
                if (pause)
                {
                    DisableMarker(marker.Uid, true);
                }
                else
                {
                    DrawMarker(marker);
                }
            }
        }

        /// <summary>
        /// Ending an attack redraws every marker, including those out of draw range; the next
        /// LateUpdate pass re-applies the distance rules.
        /// </summary>
        private void SharkAttacked(bool isAttack)
        {
            _isAttack = isAttack;
            
            Debug.Log("SharkAtttack = " + isAttack);
            
            foreach (var marker in _markers)
            {
                if (_isAttack)
                {
                    if (IsEnemyMarker(marker))
                    {
                        continue;
                    }
                    DisableMarker(marker.Uid, true);
                }
                else
                {
                    DrawMarker(marker);
                }
            }
        }

        /// <summary>
        /// The uid must be in _objects, or the indexer throws; withArrow also hides the world-space
        /// arrow, while distance-based hiding passes false and leaves it as is.
        /// </summary>
        private void DisableMarker(string uid, bool withArrow)
        {
            var obj = _objects[uid];

            if (obj == null)
                return;
            if (obj.gameObject.activeSelf)
            {
                obj.Deactivate();
                _needUpdateInterface = true;
            }
            if (withArrow)
            {
                obj.ShowArrow(false);
            }
        }

        /// <summary>
        /// Placement depends on a dot product of the camera forward with the direction to the
        /// marker: positive means in front, zero or negative means behind.
        /// </summary>
        private void DrawMarker(Marker marker)
        {
            if (marker == null)
            {
                return;
            }

            var obj = _objects[marker.Uid];
            if (obj == null)
            {
                return;
            }
            
            if (_player == null)
            {
                return;
            }

            // The arrow is shown on every draw, even when the panel ends up deactivated below.
            obj.ShowArrow(true);
            
            _vector3 = _uiPointer.WorldToScreenPoint(marker.Position);
            _lookDirection = marker.Position - _player.position;
            _dot = Vector3.Dot(_player.forward, _lookDirection.normalized);

            if (_dot > 0)
            {
                if (!obj.gameObject.activeSelf)
                {
                    obj.Activate();
                    _needUpdateInterface = true;
                }

                obj.SetPosition(_vector3);
                
                // Only non-1 scales are applied; otherwise the panel keeps its current scale.
                if (marker.Scale != 1)
                {
                    obj.Scale(marker.Scale);
                }
                
                if (marker.MarkerType == Marker.Type.Bubble)
                {
                    var timer = GetTimer(marker);
                    if (marker.Uid != _selectedMarker)
                    {
                        // An empty timer string means the recipe time has elapsed; the selected
                        // marker is excluded from flashing.
                        _objects[marker.Uid].DoFlash(timer.Equals(string.Empty));
                    }
                    obj.SetTimer(timer, NormalTime(marker));
                }
            }
            else if (marker.IsAlwaysVisible)
            {
                // Behind the camera, the projected offset from the UI centre is mirrored, offsets
                // shorter than the radius are pushed outward by the ratio of squared lengths, then
                // clamped to the bounds; e.g. _circleRad 100 and squared offset 25 give a factor
                // of 4.
                _uiDirection = _vector3 - _uiPointer.UiPosition;
                _uiDirection.z = 0;
                
                _vectorLenght = _uiDirection.sqrMagnitude > _circleRad ? 1 : _circleRad / _uiDirection.sqrMagnitude;

                _vector3 = _uiPointer.UiPosition - _uiDirection * _vectorLenght;
                _vector3 = UiPointer.ClampVector(_vector3, _vector3Min, _vector3Max);

                if (!obj.gameObject.activeSelf)
                {
                    obj.Activate();
                    _needUpdateInterface = true;
                }

                obj.SetPosition(_vector3);
                
                if (marker.MarkerType == Marker.Type.Bubble)
                {
                    var timer = GetTimer(marker); 
                    if (marker.Uid != _selectedMarker)
                    {
                        _objects[marker.Uid].DoFlash(timer.Equals(string.Empty));
                    }

                    _objects[marker.Uid].SetTimer(timer, NormalTime(marker));
                }
            }
            else if (obj.gameObject.activeSelf)
            {
                obj.Deactivate();
                _needUpdateInterface = true;
            }
        }

        /// <summary>
        /// Progress of the running recipe from 0 to 1, capped at 1; e.g. a duration of 100 ticks
        /// with 25 ticks elapsed since its timestamp gives 0.25, and no recipe gives 0.
        /// </summary>
        private float NormalTime(Marker marker)
        {
            var recept = _data[marker].Recipe.Value;
            if (recept == -1)
            {
                return 0f;
            }

            var duration = _data[marker].Durations[recept].Value;
            var time = _data[marker].TimeStamps[recept].Value;
            var current = DateTime.Now.Ticks;

            var normal = (float)(current - time) / duration;
            normal = normal > 1 ? 1 : normal;
            
            return normal;
        }

        private string GetTimer(Marker marker)
        {
            var recept = _data[marker].Recipe.Value;
            if (recept == -1)
            {
                return " ";
            }

            // An out-of-range recipe index is reset to -1 in the stored entry, so later reads,
            // including NormalTime called after this in DrawMarker, treat it as no recipe.
            if (recept >= _data[marker].Durations.Length || recept < 0)
            {
                _data[marker].Recipe.Value = -1;
                return " ";
            }

            var duration = _data[marker].Durations[recept].Value;
            var time = _data[marker].TimeStamps[recept].Value;
            var current = DateTime.Now.Ticks;
            // Remaining ticks are the duration minus the time elapsed since the timestamp; e.g. a
            // 600 s duration started 200 s ago leaves 400 s.
            var diff = duration - (current - time);
            
            return Timer(diff);
        }

        private string Timer(long time)
        {
            // Finished or overdue timers return an empty string, distinct from the single space
            // used for no recipe.
            if (time <= 0)
            {
                return string.Empty;
            }
            var res = TimeUtil.GetHMSFromSecons(time / TimeSpan.TicksPerSecond);

            return res;
        }

        /// <summary>
        /// Selection matches a uid containing the given text, not an exact uid; deselecting clears
        /// _selectedMarker, which lets the matched marker flash again.
        /// </summary>
        public void SelectMarker(string marker, bool select)
        {
            _selectedMarker = FindMarker(marker);
            if (string.IsNullOrEmpty(_selectedMarker))
            {
                _selectedMarker = string.Empty;
                return;
            }
            
            if (_objects[_selectedMarker] == null)
            {
                return;
            }
            var obj = _objects[_selectedMarker].GetComponent<InteractableComponentMarker>();
            if (obj == null)
            {
                return;
            }
            if (select)
            {
                obj.IsSelect = true;
                obj.Select();
            }
            else
            {
                obj.IsSelect = false;
                obj.IsAlwaysSelect = false;
                obj.Deselect();
                _selectedMarker = string.Empty;
            }
        }

        /// <summary>
        /// Dictionary key order decides which uid wins when several contain the text; null input
        /// returns empty.
        /// </summary>
        private string FindMarker(string marker)
        {
            if (marker == null)
            {
                return string.Empty;
            }
            foreach (var uid in _objects.Keys)
            {
                if (uid != null && uid.Contains(marker))
                {
                    return uid;
                }
            }
            return string.Empty;
        }

        private void OnDestroy()
        {
            if (_pause.Contains(Pause))
            {
                _pause.Unlisten(Pause);
            }
            _sharkAttacked.Unlisten(SharkAttacked);
        }
    }
}
