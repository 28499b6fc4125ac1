/*
 * Dispatches to child panels: it owns one panel of each kind and, on Init, fills and shows the one
 * matching the requested type, remembering it as the active child. LateStart pushes dependencies
 * into those children, so Init must not run before it. Init works out make, repair and equip
 * actions from the player's position, station recipes, the selected item's durability and its
 * container, and hands them to the chosen panel. Hide closes the active child, then this
 * container, then runs the caller's callback.
 */
using Acme.Gui;
using Acme.Helpers;
using Acme.Localization.Controllers;
using Containers;
using Containers.Models;
using InteractableDescription.Enums;
using Other.UISupport;
using Repair;
using Save;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.Models;
using Survival.Scales.DataBase;
using Survival.Signals;
using Survival.Views;
using Survival.Windows.Panels;
using System;
using System.Collections.Generic;
using System.Linq;
using Things.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace InteractableDescription.Views
{
    public class ItemDescriptionView : BaseDescription
    {
        [Inject (Id = "belt")] private IStorage _beltStorage;

        [Inject] private LocalizationManager _localization;
        [Inject] private DiContainer _di;
        [Inject] private Items _items;
        [Inject] private SelectionManager _selectionManager;
        [Inject] private PlayerPositionManager _playerPositionManager;
        [Inject] private Stations _stations;
        [Inject] private StationManager _stationManager;
        [Inject] private HudControlsManager _hudControlsManager;
        [Inject] private RepairManager _repairManager;
        [Inject] private PutInPlayer _putInPlayer;
        [Inject] private EffectsData _effectData;

        [SerializeField] private ItemDescription _itemDescription;
        [SerializeField] private FoodDescription _foodDescription;
        [SerializeField] private ToolsDescription _toolsDescription;
        [SerializeField] private ToolsDescriptionBroken _toolsDescriptionBroken;
        [SerializeField] private StationDescription _stationDescription;
        [SerializeField] private StationDescriptionConstruct _stationDescriptionConstruct;
        [SerializeField] private ItemFindDescription _itemFindDescription;
        [SerializeField] private ClothDescription _clothDescription;

        private Action _onHide;
        private BaseDescription _currentActive;


        public override DescriptionType Type { get { return DescriptionType.Item; } }

        /// <summary>
        /// The child panels are serialized references rather than container-built objects, so their
        /// [Inject] fields stay empty until this runs.
        /// </summary>
        protected override void LateStart()
        {
            _di.Inject(_itemDescription);
            _di.Inject(_foodDescription);
            _di.Inject(_toolsDescription);
            _di.Inject(_toolsDescriptionBroken);
            _di.Inject(_stationDescription); 
            _di.Inject(_stationDescriptionConstruct);
            _di.Inject(_itemFindDescription);
            _di.Inject(_clothDescription);
        }

        public void Refresh()
        {
            Hide();
        }

        /// <summary>
        /// Returns null unless the player is at an anchor, the uid names a known item and some
        /// station has a recipe producing it. The first matching station is used. If no instance of
        /// it is found, the action opens the HUD crafting view for that station; otherwise it opens
        /// the station on this item.
        /// </summary>
        private Action Make(string uid)
        {
            var isAnchor = _playerPositionManager.PlayerPosition.State == Position.Anchor;
            if (!isAnchor)
                return null;

            var item = _items.List.Find(i => i.Uid.Uid == uid);
            if (item == null)
                return null;

            // A recipe matches when any of its result entries carries the uid, and a station
            // matches when any of its recipes match.
            var station = _stations.List.Find(s =>
                s.Recipes.FirstOrDefault(r => r.Result.FirstOrDefault(i => i.Item.Uid.Uid == uid) != null) != null);
            if (station == null)
                return null;

            var stationName = station.Uid;
            if (_stationManager.FindStations(stationName).Count == 0)
                return () => { _hudControlsManager.CraftOpen(stationName); };
            return () => { _stationManager.Open(stationName, uid); };
        }

        /// <summary>
        /// Returns the child panel that was filled. An exception is only logged, and the return
        /// value is then whatever _currentActive held at that point. That may be null or a panel
        /// assigned just before the failure.
        /// </summary>
        public BaseDescription Init(ItemDescriptionType type, string uid, string icon,
            RectTransform target, bool isForUse = false, Action onHide = null, bool moveable = false)
        {
            try
            {
                _onHide = onHide;
                // The container is shown before any lookup, so a failing lookup leaves it visible
                // with no filled child.
                Active();
 
                var title = _localization.Get(uid, "Name").ToUpper();
                var background = _items.Get(uid).BackgroundIcon;

                Action make = Make(uid);

                // Make is only offered when the item is shown for use.
                if (!isForUse)
                    make = null;

                string description;

                switch (type)
                {
                    case ItemDescriptionType.Item:

                        _currentActive = _itemDescription;

                        description = _localization.Get(uid, "Description");

                        var text2 = _localization.Get(uid, "Description2", true);
                        // Get is called with a third argument of true. When the result is the text
                        // "Exception", the title is used as the second line instead.
                        text2 = text2 == "Exception" ? title : text2;

                        _itemDescription.Init(title, description, text2, icon, background,
                            target, true, make, null);

                        break;

                    case ItemDescriptionType.ItemFind:

                        _currentActive = _itemFindDescription;

                        description = _localization.Get(uid, "Description");

                        _itemFindDescription.Init(title, description, icon, background, target, make);

                        break;

                    case ItemDescriptionType.Food:

                        _currentActive = _foodDescription;

                        var effects = _effectData.GetWindowView(uid);

                        _foodDescription.Init(title, _localization.Get(uid, "Description"),
                            icon, target, effects, isForUse);

                        break;

                    case ItemDescriptionType.Station:

                        _currentActive = _itemDescription;

                        // Stations reuse the item panel, with a fixed localized second line and no
                        // make action.
                        _itemDescription.Init(title, _localization.Get(uid, "Description"),
                            _localization.Get("Interface.Station.Available"),
                            icon, background, target, true);

                        break;

                    case ItemDescriptionType.Tools:

                        _currentActive = _itemDescription;


                        // Hook items cannot be dropped. canDrop is false for them, so Remove never
                        // appears.
                        var isHook = (uid == "Hook" || uid == "MetalHook");

                        Action repair = null;
                        Action equip = null;

                        if (_selectionManager.Selected == null)
                        {
                            _itemDescription.Init(title, _localization.Get(uid, "Description"), title,
                                icon, background, target, !isHook);
                        }
                        else
                        {
                            // Repair is offered for a worn item that is not fully broken. A
                            // DurabilityPercent of 0.4 with Durability 12 gives repair. A
                            // Durability of 0, or a full 1.0, falls through to equip, which exists
                            // only in the scene named "Game".
                            if (_selectionManager.Selected.DurabilityPercent < 1f && _selectionManager.Selected.Durability != 0)
                            {
                                // The lambda reads the selection when clicked, not when it is
                                // built.
                                repair = () => { _repairManager.Open(_selectionManager.Selected); };
                            }
                            else
                            {
                                if (SceneManager.GetActiveScene().name == "Game")
                                    equip = () => { _putInPlayer.Fire(); };
                            }

                            // Equip is passed only when the item sits in a container other than
                            // Equipment or Belt. Otherwise only repair is passed, which leaves
                            // equip hidden.
                            if (_selectionManager.SelectedContainer?.Storage != null &&
                                _selectionManager.SelectedContainer.Storage.Uid != "Equipment" &&
                                _selectionManager.SelectedContainer.Storage.Uid != "Belt")
                            {
                                _itemDescription.Init(title, _localization.Get(uid, "Description"), title,
                                    icon, background, target, !isHook, null, null, false, repair, equip);
                            }
                            else
                            {
                                _itemDescription.Init(title, _localization.Get(uid, "Description"), title,
                                    icon, background, target, !isHook, null, null, false, repair);
                            }
                        }
                        break;
                    case ItemDescriptionType.Cloth:

                        // This branch mirrors the Tools branch for clothing, but it adds effect
                        // rows and always allows dropping.
                        _currentActive = _clothDescription;


                        var effects3 = _effectData.GetWindowView(uid);

                        Action repair3 = null;
                        Action equip3 = null;

                        if (_selectionManager.Selected == null)
                        {
                            _clothDescription.Init(title, _localization.Get(uid, "Description"), icon, target, effects3, true);
                        }
                        else
                        {
                            if (_selectionManager.Selected.DurabilityPercent < 1f && _selectionManager.Selected.Durability != 0)
                            {
                                repair3 = () => { _repairManager.Open(_selectionManager.Selected); };
                            }
                            else
                            {
                                if (SceneManager.GetActiveScene().name == "Game")
                                    equip3 = () => { _putInPlayer.Fire(); };
                            }

                            if (_selectionManager.SelectedContainer?.Storage != null &&
                                _selectionManager.SelectedContainer.Storage.Uid != "Equipment" &&
                                _selectionManager.SelectedContainer.Storage.Uid != "Belt")
                            {
                                _clothDescription.Init(title, _localization.Get(uid, "Description"),
                                    icon, target, effects3, true, null, false, repair3, equip3);
                            }
                            else
                            {
                                _clothDescription.Init(title, _localization.Get(uid, "Description"),
                                    icon, target, effects3, true, null, false, repair3);
                            }
                        }
                    break;
                    default:
                        throw new ArgumentOutOfRangeException("type", type, null);
                }

                
            }
            catch (Exception e)
            {
                // Any failure in lookups or child Init ends up here, logged with the uid and icon.
                UnityEngine.Debug.LogErrorFormat(
                    "[{0}] Init exception. uid={1}, icon={2}. e = {3}",
                    GetType(), uid, icon, e);
            }

            return _currentActive;
        }

        protected override void Active()
        {
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            // The child is hidden and forgotten first, so a later Hide skips it.
            if (_currentActive)
            {
                _currentActive.Hide();
                _currentActive = null;
            }
            gameObject.SetActive(false);
            if (_onHide == null)
                return;
            _onHide();
        }
    }
}
