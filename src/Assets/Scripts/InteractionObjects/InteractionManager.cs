/*
 * Drives scripted interactions with world objects. Components announce themselves through
 * InteractionSignal, and tracked components get a clickable marker; a click runs the rule of the
 * component's current event step. Each object's event list comes from InteractionObjectsModel by
 * Uid, while the component itself holds the step index. Dialog and enter-area steps, and the
 * public give/take confirmations, fire statistics events and advance the step. Once the step
 * passes the last event, the marker, the list entry and the component are removed. Item rules
 * parse item strings into _items and _have and open the backpack window in a named mode through
 * Transitions.
 */
using DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem;
using Things.Models;
using UnityEngine;
using System.Collections.Generic;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Color = UnityEngine.Color;
using Markers.Models;
using InteractionObjects.Model;
using ModestTree;
using Other;
using Statistics.Signals;
using Survival.Windows;
using Containers.Controllers;
using InteractionObjects.LongUnlock;
using Survival.Signals;
using Color32 = UnityEngine.Color32;
using EventMessageType = Survival.Windows.EventMessageType;

namespace InteractionObjects
{
    public class InteractionManager
    {
        private readonly Markers.Signals.ListenMarker _listenMarker;
        private readonly Markers.Signals.UnlistenMarker _unlistenMarker;
        private readonly InteractionObjectsInstaller.InteractionSignal _interactionSignal;
        private readonly InteractionObjectsModel _model;
        private readonly StatisticsInc _statisticsInc;

        private readonly Transitions _transitions; 
        private readonly StackContainer _backpack;
        private readonly Opening _opening;

        private readonly RemoveItem _removeItem;
        private readonly EventMessage _eventMessage;

        /// <summary>
        /// Tracked components. Uniqueness is kept by Uid on IWasBorn, while removal on IDestroyed
        /// goes by Contains on the component instance itself.
        /// </summary>
        private readonly List<InteractionObjectComponent> _myComponents;
        /// <summary>
        /// Markers keyed by component Uid, so each Uid has at most one marker. DestroyMarker
        /// removes markers by this key.
        /// </summary>
        private readonly Dictionary<string, Marker> _markers;
        /// <summary>
        /// Object that NextStep, ObjectGiveItem, ObjectTakeItem and GetCurrentEvent act on. It is
        /// set by a marker click or an EnterArea arrival and is never reset to null in this class.
        /// </summary>
        private InteractionObjectComponent _currentObject;
        
        public InteractionManager(
            Markers.Signals.ListenMarker listenMarker,
            Markers.Signals.UnlistenMarker unlistenMarker,
            InteractionObjectsInstaller.InteractionSignal interactionSignal,
            InteractionObjectsModel model,
            Statistics.Signals.StatisticsInc statisticsInc,
            Transitions transitions,
            Containers.Controllers.StackContainer backpack,
            Opening opening,
            RemoveItem removeItem,
            EventMessage eventMessage
        )
        {
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _interactionSignal = interactionSignal;
            _model = model;
            _statisticsInc = statisticsInc;
            _transitions = transitions;
            _backpack = backpack;
            _opening = opening;
            _removeItem = removeItem;
            _eventMessage = eventMessage;
            
            _myComponents = new List<InteractionObjectComponent>();
            _markers = new Dictionary<string, Marker>();
            // Every component lifecycle event arrives through this one handler.
            _interactionSignal.Listen(OnSignalFromComponent);
        }

        public List<InteractionObjectComponent> MyComponents => _myComponents;

        public Dictionary<string, int> Items => _items;
        public Dictionary<string, int> Have => _have;

        public InteractionObjectComponent CurrentObject => _currentObject;
        
        /// <summary>
        /// Returns the event at the current object's step. CurrentObject must be set and its step
        /// must be below the event count, otherwise the lookup fails.
        /// </summary>
        public EventsByRules GetCurrentEvent() => _model.Get(_currentObject.Uid).Events[_currentObject.GetStep()];
        
        private void OnSignalFromComponent(InteractionObjectComponent component, InteractionAction action)
        {
            var data = _model.Get(component.Uid);
            
            // Objects with no events are ignored for every action, so they never get a marker and
            // never take part in steps.
            if (data.Events == null || data.Events.Count == 0)
            {
                return;
            }

            switch (action)
            {
                case InteractionAction.IWasBorn:
                    // Repeats are rebuilt before the duplicate check, so a second IWasBorn for a
                    // known Uid still resets that component's repeats.
                    CreateRepeats(data, component);
                    // Only the first component per Uid is tracked and gets a marker.
                    if (_myComponents.FindIndex(x => x.Uid == component.Uid) != -1)
                    {
                        return;
                    }
                    _myComponents.Add(component);
                    CreateMarker(component);
                    break;
                            
                case InteractionAction.CameToArea:
                    // Arrivals count only for tracked components, and they advance only when the
                    // current step's rule is EnterArea. Arriving during any other step does
                    // nothing.
                    if (_myComponents.FindIndex(x => x.Uid == component.Uid) == -1)
                    {
                        return;
                    }
                    var rule = data.Events[component.GetStep()].Rule;
                    if (rule == InteractionRules.EnterArea)
                    {
                        // The enum name is concatenated, so the statistic reads "EnterArea.<uid>".
                        // This is the same key a marker click on an EnterArea step sends.
                        SendEvent(rule + "." + data.Uid);
                        Debug.Log("событие входа в область=" + rule + "." + data.Uid);
                        // The object must be current before NextStep, which reads and advances
                        // _currentObject.
                        _currentObject = component;
                        NextStep();
                    }
                    break;
                            
                case InteractionAction.IDestroyed:
                    // Untracked components are ignored. This also covers a component already
                    // removed by EndObjectInteraction.
                    if (!_myComponents.Contains(component))
                    {
                        return;
                    }
                    _myComponents.Remove(component);
                    DestroyMarker(component.Uid);
                    break;
            }
        }

        /// <summary>
        /// Clears the component's repeats, then adds one repeat value per event in event order.
        /// </summary>
        private void CreateRepeats(InteractionObject data, InteractionObjectComponent component)
        {
            component.ClearRepeats();
            for (var i = 0; i < data.Events.Count; i++)
            {
                component.AddRepeatsInSteps(data.Events[i].Repeat);
            }
        }

        private void SendEvent(string dataEvent)
        {
            // Empty keys are dropped rather than sent to statistics.
            if (string.IsNullOrEmpty(dataEvent))
            {
                return;
            }
            
            Debug.Log("statistics inc "+dataEvent);
            _statisticsInc.Fire(dataEvent);
        }
        
        /// <summary>
        /// Reads the event for the component's current step and acts on its rule. Only Dialog and
        /// EnterArea advance the step inside this handler.
        /// </summary>
        private void OnMarkerClick(InteractionObjectComponent component)
        {
            var data = _model.Get(component.Uid);
            var eventByRules = data.Events[component.GetStep()];
            var rule = eventByRules.Rule;
            var tag = eventByRules.Event;
            var have = eventByRules.Have;
            // Set before dispatch so that ObjectGiveItem, ObjectTakeItem and
            // GetPictureCurrentObject later act on this object.
            _currentObject = component;
            switch (rule)
            {
                case InteractionRules.Dialog:
                    SendEvent("Interaction." + data.Uid + "." + tag);
                    NextStep();
                    break;

                case InteractionRules.Take:
                case InteractionRules.Give:
                    // Take and Give share one path. The rule itself is not consulted; only the
                    // Have and Event strings decide between giving and exchanging. The step
                    // advances only when ObjectTakeItem or ObjectGiveItem is called.
                    ItemAction(have, tag, data);
                    break;

                case InteractionRules.EnterArea:
                    SendEvent(rule + "." + data.Uid);
                    Debug.Log("событие клика по области=" + rule + "." + data.Uid);
                    NextStep();
                    break;

                case InteractionRules.PopUp:
                    // A pop-up shows the tag as an alert and leaves the step unchanged, so the
                    // next click shows the same alert again.
                    _eventMessage.Fire(tag, EventMessageType.Alert);
                    break;

                case InteractionRules.LongUnlock:
                    // The event tag is passed on as the lock id, and the step does not advance
                    // here.
                    LongUnlock(tag);
                    break;
            }
        }

        private void LongUnlock(string lockUid)
        {
            // The lock id is written to the static LongUnlockManager.LockUid before the backpack
            // signal fires in LongUnlock mode, so the id is already set when that signal goes out.
            _opening.Run(() =>
            {
                LongUnlockManager.LockUid = lockUid;
                _transitions.Backpack.Fire("LongUnlock");
            });
        }

        private void StartExchange()
        {
            _opening.Run(() =>
            {
                _transitions.Backpack.Fire("Exchange");
            });
        }

        private void StartGive(string items)
        {
            // _items is replaced inside the callback, so Items holds the new list only after
            // Opening has run the callback.
            _opening.Run((() =>
            {
                _items = CreateItems(items);
                _transitions.Backpack.Fire("ItemGiver");                
            }));
        }

        /// <summary>
        /// Parses a comma-separated list of name or name/count entries. For example, "wood/3,stone"
        /// gives wood=3 and stone=1. A repeated name makes Dictionary.Add throw.
        /// </summary>
        private static Dictionary<string, int> CreateItems(string items)
        {
            var result = new Dictionary<string, int>();
            if (items.Contains(","))
            {
                foreach (var item in items.Split(','))
                {
                    var p = CreateItem(item);
                    result.Add(p.Key, p.Value);
                }
            }
            else
            {
                var p = CreateItem(items);
                result.Add(p.Key, p.Value);
            }
            return result;
        }

        /// <summary>
        /// Entries without a slash count as 1. With a slash, the part after the first slash must
        /// parse as an int, so "rope/x" throws FormatException; any further slash parts are
        /// ignored.
        /// </summary>
        private static KeyValuePair<string, int> CreateItem(string str)
        {
            KeyValuePair<string, int> result;
            if (str.Contains("/"))
            {
                var item = str.Split('/');
                result = new KeyValuePair<string, int>(item[0], int.Parse(item[1]));
            }
            else
            {
                result = new KeyValuePair<string, int>(str, 1);
            }

            return result;
        }

        /// <summary>
        /// Chooses the window from the two strings. An empty have clears _have and gives items;
        /// have alone gives the have items; both set fill _have and _items and open an exchange.
        /// For example, have "key" with items "gold/5" sets _have to key=1 and _items to gold=5,
        /// then opens Exchange.
        /// </summary>
        private void ItemAction(string have, string items, InteractionObject data)
        {
            if (have.IsEmpty())
            {
                _have.Clear();
                StartGive(items);
            }
            else
            {
                _have = CreateItems(have);
                if (items.IsEmpty())
                {
                    // With nothing listed to give, the have list is offered instead, so _have and
                    // _items end up with the same entries.
                    StartGive(have);
                }
                else
                {
                    _items = CreateItems(items);
                    StartExchange();
                }
            }
        }
        
        private void RemoveItems(string[] items)
        {
            foreach (var item in items)
            {
                _removeItem.Fire(item, 1);
            }
        }

        /// <summary>
        /// Returns an empty string when there is no current object or no model entry for it.
        /// Otherwise it returns the picture of the object's current step.
        /// </summary>
        public string GetPictureCurrentObject()
        {
            if (_currentObject == null)
            {
                return string.Empty;
            }
            
            var data = _model.Get(_currentObject.Uid);
            if (data == null)
            {
                return string.Empty;
            }
            
            return data.Events[_currentObject.GetStep()].Picture;
        }
        
        /// <summary>
        /// Sends "Give.&lt;uid&gt;" for the current object and advances its step. _currentObject
        /// must already be set by a marker click or an arrival.
        /// </summary>
        public void ObjectGiveItem()
        {
            var data = _model.Get(_currentObject.Uid);
            SendEvent("Give." + data.Uid);
            NextStep();
        }
        
        private bool CheckItems(string[] items)
        {
            foreach (var item in items)
            {
                if (_backpack.Contains(new ThingType(item)))
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Mirrors ObjectGiveItem with the "Take." key.
        /// </summary>
        public void ObjectTakeItem()
        {
            var data = _model.Get(_currentObject.Uid);
            SendEvent("Take." + data.Uid);
            NextStep();
        }

        /// <summary>
        /// Advances the current object and ends it once the step reaches the event count. With
        /// three events, the call that moves the step from 2 to 3 removes the object.
        /// </summary>
        private void NextStep()
        {
            var data = _model.Get(_currentObject.Uid);
            _currentObject.IncStep();
            if (_currentObject.GetStep() >= data.Events.Count)
            {
                EndObjectInteraction(_currentObject);
            }
        }

        /// <summary>
        /// The marker is withdrawn first, then tracking is dropped, then the component is
        /// destroyed. After this, an IDestroyed signal for the component is ignored because it is
        /// no longer in the list.
        /// </summary>
        private void EndObjectInteraction(InteractionObjectComponent component)
        {
            DestroyMarker(component.Uid);
            _myComponents.Remove(component);
            component.Destroy();
        }

        private void CreateMarker(InteractionObjectComponent component)
        {
            // No marker is made without a marker position or a marker name in the model; the
            // component stays tracked either way.
            if (component.MarkerPosition == null)
            {
                return;
            }
            var data = _model.Get(component.Uid);
            if (!string.IsNullOrEmpty(data.Marker))
            {
                var uid = component.Uid;
                // Uids beginning with Tent or Desk set the marker's customMethod flag.
                var customMethod = uid.StartsWith("Tent") || uid.StartsWith("Desk");
                // The click callback captures this component, so each marker routes its clicks to
                // OnMarkerClick for its own object.
                var marker = new Marker(uid, data.Marker, component.MarkerPosition.position, data.MarkerDistance, Color.white, new Color32(0xff, 0x8e, 0, 0xff), customMethod, true, true, () => { OnMarkerClick(component); });
                marker.SupportUid = uid;
                marker.IsAlwaysSelect = true;
                // Add throws on a second marker for the same Uid. The Uid check in IWasBorn stops
                // a tracked component from reaching here twice.
                _markers.Add(component.Uid, marker);
                _listenMarker.Fire(marker);
            }
        }

        private void DestroyMarker(string uid)
        {
            if (!_markers.TryGetValue(uid, out var marker))
            {
                return;
            }
            // The marker is unlistened before it leaves the dictionary. An unknown Uid is a no-op.
            _unlistenMarker.Fire(marker);
            _markers.Remove(uid);
        }

        /// <summary>
        /// Backing stores for Items and Have, replaced by ItemAction and StartGive. When an event
        /// lists no Have items, _have is cleared rather than replaced.
        /// </summary>
        private Dictionary<string, int> _items = new Dictionary<string, int>();
        private Dictionary<string, int> _have = new Dictionary<string, int>(); 
        
        /// <summary>
        /// Holds open-window signals built once from WindowsController. Backpack takes a mode
        /// string, which this manager sets to LongUnlock, Exchange or ItemGiver.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<NoHaveItemManager, Dictionary<string, int>> NoHaveItem;
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<AlertPopupManager, string> Alert;

            public Transitions(WindowsController window)
            {
                NoHaveItem = window.Window<NoHaveItemManager, Dictionary<string, int>>();
                Backpack = window.Window<BackpackManager, string>();
                Alert = window.Window<AlertPopupManager, string>();
            }
        }
    }
}
