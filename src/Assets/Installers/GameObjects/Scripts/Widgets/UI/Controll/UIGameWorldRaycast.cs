/*
 * Turns a tap on the game view into one world action. It casts rays from the camera against layer
 * groups in a fixed order and acts on the first match: build preview, station, enemy, pickable
 * item, drop container, then island. Replace and craft modes, switched on and off by the replace
 * signals, block station opening, attacking and hooking. A shark-attack flag decides whether an
 * attack walks the player to the target. Update casts a separate ray from the aim cursor to
 * highlight replaceable objects while the replace observer reports Init. Every cast writes into
 * the shared _hit field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Acme.Gui.Signals;
using Construct.Replace;
using Construct.Replace.Signals;
using DamageSystem.Interfaces;
using DropContainers;
using Installers;
using Observer;
using Observer.Interfaces;
using Other.UISupport;
using Save;
using Survival.Components;
using Survival.Controllers;
using Survival.Drawers;
using Survival.Islands;
using Survival.Islands.View;
using Survival.Signals;
using Survival.Weapon.Models;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Survival.Widgets.UI.Controll
{
    public class UIGameWorldRaycast : MonoBehaviour, IPointerClickHandler {
        //SIGNALS__________________________________________________________________________________________________________________________________

        [Inject]
        private OpenStation _openStation;
        [Inject]
        private PlayerLookAt _lookAt;
        [Inject]
        private AutoMove _autoMove;
        [Inject]
        private DoPickup _doPickup;

        [Inject]
        private OnPickupDropContainer _onPickupDropContainer;

        [Inject]
        private FloatingItemsManager.Settings _settings;
        [Inject]
        private HookDrawer _hook;

        [Inject]
        private MovementController _movementController;
        [Inject]
        private SharkAttacked _sharkAttacked;
        [Inject]
        private ReplaceSignals _replaceSignals;

        [Inject]
        private ObserverManager _observerManager;

        [Inject]
        private HudBeltManager _belt;
        [Inject]
        private PressButton _pressButton;


        [Inject]
        private BuilderPreviewManager _builderPreview;

        [Inject]
        private IslandsGenerator _islandsGenerator;

        private Camera _cam;
        
        /// <summary>
        /// Bitmasks built in Awake from layer names. The replace mask covers stations, foundations,
        /// barricades and walls.
        /// </summary>
        private int _layerMaskStation;
        private int _layerIsland;
        private int _layerMaskReplace;
        private int _layerMaskItem;
        private int _layerMaskDropContainer;
        private int _layerMaskEnemy;
        private int _layerMaskBuilding;

        private RaycastHit _hit;
        private bool _sharkAttak;
        private bool _isReplace;
        private bool _isCraft;
        private IObserverLite<ReplaceCondition> _replaceCondition;
        /// <summary>
        /// Both values are passed to PlayerLookAt as its turn setting, and DoAction also waits on
        /// them.
        /// </summary>
        private readonly float _quickTurnSpeed = 0.1f;
        private readonly float _commonTurnSpeed = 0.8f;
        
     private void Awake()
        {
            _cam = Camera.main;
            _layerMaskStation = LayerMask.GetMask("Station");
            _layerIsland = LayerMask.GetMask("IslandBarier");
            _layerMaskReplace = LayerMask.GetMask("Station", "Foundation", "Barricade", "Wall");
            _layerMaskItem = LayerMask.GetMask("Item");
            _layerMaskDropContainer = LayerMask.GetMask("DropContainer");
            _layerMaskEnemy = LayerMask.GetMask("Enemy");
            _layerMaskBuilding = LayerMask.GetMask("Default");
            _replaceCondition = _observerManager.GetObserver<ReplaceCondition>("ReplaceCondition");
            
            _sharkAttacked.Listen(Attaked);
            
            _replaceSignals.InitReplace.Listen(OnReplaceInit);
            _replaceSignals.CraftBuilding.Listen(OnCraft);
            _replaceSignals.ResetReplace.Listen(OnReset);
        }

        private void Attaked(bool attacked)
        {
            _sharkAttak = attacked;
        }

        private void Start()
        {
        }

        private void OnReplaceInit()
        {
            _isReplace = true;
        }
        
        private void OnCraft()
        {
            _isCraft = true;
        }

        private void OnReset(){
            _isReplace = false;
            _isCraft = false;
        }
        
        private void CanHit() {
            StartCoroutine(DoHit());
        }
        
        private IEnumerator DoHit()
        {
            // The Active press is deferred by one frame after the auto-move callback.
            yield return null;
            _pressButton.Fire(HudControlsManager.TypeButtons.Active);
        }
        
        public void AttackEnemy(IDamageView enemy)
        {
            if (_isCraft || _isReplace) return;
            // The selected belt cell counts only if it holds a WeaponModel. On an island or during
            // a shark attack, the player is auto-moved within the weapon's range, with CanHit as
            // the completion action. Otherwise the player only turns toward the enemy.
            var selectWeapon = _belt.PressCellWeapon() as WeaponModel;
            if (selectWeapon != null) {
                if (_movementController.IsOnIsland() || _sharkAttak) 
                {
                    _autoMove.Fire(enemy.ViewDamage,selectWeapon.Range ,_quickTurnSpeed, CanHit);
                    return;
                }
            }
            _lookAt.Fire(enemy.ViewDamage.position, _quickTurnSpeed);
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            if (_cam == null) return;
            var distance = eventData.pressPosition - eventData.position;
            // A release 15 px or more from the press is treated as a drag and ignored. A move of
            // (9, 12) has squared length 225 and is dropped, while (9, 11) gives 202 and counts as
            // a tap.
            if (distance.sqrMagnitude >= 15*15) return;
            Ray ray = _cam.ScreenPointToRay(eventData.position);
            // Build previews on the Default layer within 10 units take priority and press the
            // First button.
            if (Physics.Raycast(ray, out _hit, 10, _layerMaskBuilding)) 
            {
                if (_hit.transform.CompareTag("BuildPreview")) {
                    _pressButton.Fire(HudControlsManager.TypeButtons.First);
                    return;
                }
            }
            // Stations are reachable only within 3 units and only outside sandbox mode. In replace
            // or craft mode a station hit ends the whole click, so nothing behind it is tried.
            if (!SaveGameManager.SandboxEnabled && Physics.Raycast(ray, out _hit, 3f, _layerMaskStation))
            {

                if (_isReplace || _isCraft) return;
                var station = _hit.transform.GetComponent<UIStationComponent>();
                if (station) {
                    _openStation.Fire(station);
                    return;
                }
            }

            if (Physics.Raycast(ray, out _hit, 40f, _layerMaskEnemy))
            {
                IDamageView enemy = _hit.transform.GetComponent<IDamageView>();
                if (enemy != null)
                {
                    AttackEnemy(enemy);
                    return;
                }
            }

            if (Physics.Raycast(ray, out _hit, 40f, _layerMaskItem))
            {
                var item = _hit.transform.GetComponent<PickableComponent>();
                if (item) 
                {
                    // On an island, items are picked up directly at any ray distance up to 40.
                    // From elsewhere only items under 18 units are hooked, and farther ones fall
                    // through to the drop-container check.
                    if (_movementController.IsOnIsland()) 
                    {
                        _doPickup.Fire(item);
                        return;
                    }
                    if (_hit.distance < 18)
                    {
                        HookPickable(item);
                        return;
                    }
                }
            }
            
            if (Physics.Raycast(ray, out _hit, 40f, _layerMaskDropContainer))
            {
                var container = _hit.transform.GetComponent<DropContainerComponent>();
                if (container)
                {
                    _onPickupDropContainer.Fire(container);
                    return;
                }
            }


            if (Physics.Raycast(ray, out _hit, 500, _layerIsland))
            {
                // The island is resolved from the hit's parent view, and islands the generator
                // does not know are ignored.
                var island = _hit.transform.GetComponentInParent<IslandView>();
                var islandManager = _islandsGenerator.GetIsland(island);
                if (islandManager == null) return;
                islandManager.OnIslandClick();
            }
        }

        public void HookPickable(PickableComponent item)
        {
            if (_isCraft || _isReplace) return;
            var positionItem = item.transform.position;
            // The two tutorial items are aimed at where they are. Any other item gets a faster
            // hook drop and an aim point moved back along the floating-item speed; for example, a
            // speed of (0, 0, 1) shifts the point 1.6 units toward -Z.
            if (item.Uid.Equals("TutorialBox") || 
                item && item.Uid == "TutorialThatch" ) 
            { } 
            else
            {
                _hook.DropSpeed = 1.7f;
                positionItem -= _settings.Speed * 1.6f;
            }

            // A hook already selected on the belt is used as is. Otherwise the first of the three
            // hook kinds that PressOnItem accepts is used, and with none of them the click does
            // nothing.
            if (_belt.GetSelectedItem().Contains("Hook")) {
                _belt.PressSelected();
                StartCoroutine(DoAction(positionItem, _commonTurnSpeed));
            } else if (_belt.PressOnItem("ChristmasHook") || _belt.PressOnItem("Hook") || _belt.PressOnItem("MetalHook"))
            {
                StartCoroutine(DoAction(positionItem, _commonTurnSpeed));
            }
        }

        IEnumerator DoAction(Vector3 position, float pauseTime) {
            _lookAt.Fire(position, pauseTime);
            // Waits for the turn plus 0.1 s before pressing First; with the common speed that is
            // 0.9 s.
            yield return new WaitForSeconds(pauseTime+_quickTurnSpeed);
            _pressButton.Fire(HudControlsManager.TypeButtons.First);
        }
        
        private void OnDestroy()
        {
            _sharkAttacked.Unlisten(Attaked);
        }

        private void Update()
        {
            if (_cam == null) return;
            // Runs only while the replace observer is Init. The aim cursor is looked up once and
            // cached, and a ray is cast from its position up to 10 units against the replace
            // layers. Each frame with a hit fires HighLight(true); a miss fires nothing.
            if (_replaceCondition.Value == ReplaceCondition.Init)
            {
                if (_aim == null) _aim = FindObjectOfType<AimCursor>();
                if (_aim == null) return;
                Ray ray = _cam.ScreenPointToRay(_aim.transform.position);
                if (Physics.Raycast(ray, out _hit, 10, _layerMaskReplace))
                {
                    _replaceSignals.HighLight.Fire(true, _hit.transform.gameObject);
                }
            }
        }

        private AimCursor _aim;
    }
}
