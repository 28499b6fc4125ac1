/*
 * An axe activity with two roles: while the player stands on an island or a shark attack is
 * flagged, it hits like a weapon; otherwise it dismantles player buildings. Demolition casts a ray
 * from the screen centre, climbs to the piece under a foundation-tagged object and counts
 * consecutive hits on the same construction, removing it on the third and refunding half of its
 * recipe, rounded up.
 */
using Construct.Controllers;
using Containers;
using Containers.Controllers;
using DamageSystem;
using Other;
using Survival.Drawers;
using Survival.Models;
using Survival.Signals;
using Survival.Weapon.Models;
using Things.Enums;
using Things.Models;
using UnityEngine;
using DropContainers;
using System.Linq;
using Acme.Gui.Signals;
using Construct.Model;
using Acme.Utils;
using Zenject;
using Survival.Islands.Data;
using Installers;

namespace Survival.Activities
{
    public class Axe : Weapon
    {
        private readonly Builder _building;
        private readonly Items _itemsDB;
        private readonly AddItem _addItem;
        private int _timerId;
        /// <summary>
        /// Construction currently being counted and the hits landed on it; both are reset by
        /// DropCount.
        /// </summary>
        private string _buildUid;
        private int _hitCount;
        private bool _isPlayerIsland;
        private bool _defence;
        private LayerMask _axeLayer;

        public Axe(
            ArmsDrawer arms,
            Builder building,
            Items itemsDB,
            AudioPlayer audioPlayer,
            ArmsData armsData,
            AddItem addItem,
            WeaponModels weaponModels,
            DamageManager damageManager,
            GameTimer gameTimer,
            EndGameTimer endGameTimer,
            PlayerOnIsland playerOnIsland,
            SharkAttacked sharkAttacked,
            [
                Inject(Id = "Belt")] StackContainer belt) :
            base(armsData, audioPlayer, weaponModels, damageManager, arms, gameTimer, endGameTimer, belt)
        {
           
            _building = building;
            _itemsDB = itemsDB;
            _addItem = addItem;
            // These signals set the flags that IsWeapon reads.
            playerOnIsland.Listen(OnPlayerOnIsland);
            sharkAttacked.Listen(OnDefence);
            // Only these layers can be struck when demolishing.
            _axeLayer = LayerMask.GetMask(
                "Default",
                "Foundation",
                "Station",
                "Wall",
                "Barricade"
            );
        }
        public override ThingUse Type => ThingUse.Axe;

        public override void Act(Item item = null)
        {
            if (IsWeapon())
            {
                Hit(item);
                return;
            }
            
            if (item != null)
            {
                _useItem = item.Uid.Uid;

                if (!GetWeapon(_useItem))
                {
                    // Falls back to a range of 1 when no weapon data is found for the item, so the
                    // demolition ray reaches 2 units.
                    _range = 1.0f;
                }
                _arms.UseWeapon(_useItem, DestroyBuildings, () =>
                {
                    UpdateAudioData("BigAxe");
                    PlayRandomInAudio();
                });
            }
            else
            {
                // Without an item the demolition ray is cast at once, with no arms animation or
                // sound.
                DestroyBuildings();
            }
        }

        private void DestroyBuildings()
        {
            // Ray through the centre of the screen; trigger colliders are ignored.
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
            if (Physics.Raycast(ray, out var hit, _range * 2.0f, _axeLayer, QueryTriggerInteraction.Ignore))
            {
                var collider = hit.collider;

                if (collider != null)
                {   
                    Debug.Log("Collider name = " + collider.name);
                    var parent = GetParentObject(hit.transform);
                    if (parent == null)
                    {
                        return;
                    }
                    var instanceBuild = parent.GetComponent<ConstructionInstance>();
                    // Only construction instances count; drop containers and the LotteryBox
                    // element are excluded.
                    if (!instanceBuild || instanceBuild.GetComponent<DropContainerComponent>() ||
                        instanceBuild.Element == "LotteryBox")
                    {
                        return;
                    }
                    // Item use is applied on every valid hit, not only on the demolishing one.
                    UseItem();
                    // Trace: the first hit on a construction records it with count 0, the second
                    // raises the count to 1, the third raises it to 2 and demolishes.
                    if (_buildUid == instanceBuild.Uid && _hitCount < 2)
                    {
                        _hitCount++;
                    }

                    if (_buildUid == instanceBuild.Uid && _hitCount >= 2)
                    {
                        var recipe = _itemsDB.GetRecipe(instanceBuild.Element);
                        // The refund happens only if removal succeeds and a recipe exists; each
                        // ingredient with a thing uid returns ceil(amount / 2), so 5 gives 3 and 1
                        // gives 1.
                        if (_building.RemoveObject(instanceBuild.Uid) && recipe != null)
                        {
                            var ingredients =
                                recipe.Ingredients.Where(i => !string.IsNullOrEmpty(i.Thing.Uid));
                            foreach (var item in ingredients)
                            {
                                var amount = Mathf.CeilToInt(item.Amount / 2f);
                                _addItem.Fire(item.Thing.Uid, amount);
                            }
                        }

                        // Tracking is reset after the third hit whether or not removal succeeded.
                        DropCount(string.Empty);
                    }
                    else if (_buildUid != instanceBuild.Uid)
                    {
                        // Hitting a different construction restarts the count on it.
                        DropCount(instanceBuild.Uid);
                    }
                }
            }
        }

        private void DropCount(string uid)
        {
            _buildUid = uid;
            _hitCount = 0;
        }

        /// <summary>
        /// Walks up from the hit transform until the current node's parent is tagged
        /// BuildFoundation and returns that node; returns null if the root is reached first.
        /// </summary>
        private Transform GetParentObject(Transform child)
        {
            var result = child;

            while (result.parent == null || !result.parent.CompareTag("BuildFoundation"))
            {
                result = result.parent;
                if (result == null || result.parent == null)
                {
                    return null;
                }
            }

            return result;
        }

        /// <summary>
        /// Weapon mode takes precedence over demolition while either flag is set.
        /// </summary>
        private bool IsWeapon()
        {
            return _defence || _isPlayerIsland;
        }

        private void OnPlayerOnIsland(bool state, Index arg2)
        {
            _isPlayerIsland = state;
        }

        private void OnDefence(bool attacked)
        {
           _defence = attacked;
        }

        
    }
}
