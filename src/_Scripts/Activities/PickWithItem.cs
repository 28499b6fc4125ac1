/*
 * Gathers resources using a helper raycast. Check needs an item of the ItemForPick use type in the
 * belt or backpack, preferring the belt, and remembers it. It then requires the raycast target's
 * required use item to equal the enum name of ItemForPick. Act gathers at once when the
 * requirement is "None"; otherwise it draws the item and lets the arms' use animation call
 * PickResOnIsland. PickResOnIsland fires PickaxeHit for the hit collider, shows any child Spark at
 * the hit point, plays a sound and wears the item. _isUse blocks a new Act until PickResOnIsland
 * or Disable clears it.
 */
using Containers.Controllers;
using Survival.Models;
using UnityEngine;
using Survival.Drawers;
using Survival.Interfaces;
using Survival.Islands.ResOnIsland;
using Things.Enums;
using Things.Models;
using Zenject;
using Other;

namespace Survival.Activities
{
    public class PickWithItem : AudioActivity, IActivityNonThing, IActivityWithDurability
    {
        private readonly StackContainer _backpack;
        private readonly StackContainer _belt;
        private readonly SpawningResOnIslandManager.PickaxeHit _pickaxeHit;
        private readonly ArmsDrawer _arms;
        private readonly HelperRaycastForPickRes _helperRaycast;
        private float _distance;
        private bool _isCheck;
        private bool _isUse;
        private Item _checkedItem;

        public PickWithItem(ArmsData armsData, AudioPlayer audioPlayer, [Inject(Id = "Backpack")] StackContainer backpack, 
            [Inject(Id = "Belt")] StackContainer belt, SpawningResOnIslandManager.PickaxeHit pickaxeHit, 
            ArmsDrawer arms, HelperRaycastForPickRes helperRaycast) : base(armsData, audioPlayer)
        {
            _backpack = backpack;
            _belt = belt;
            _pickaxeHit = pickaxeHit;
            _arms = arms;
            _helperRaycast = helperRaycast;
        }

        /// <summary>
        /// Subclasses override this and Icon to pick the required tool.
        /// </summary>
        public virtual ThingUse ItemForPick => ThingUse.NonThing;
        
        public virtual string Icon => "icon_axe";
        public ThingUse Type => ThingUse.NonThing;

        public int Priority => 300;
        
        public bool Check()
        {
            if (_backpack.ContainsThingUse(ItemForPick) == false && _belt.ContainsThingUse(ItemForPick) == false)
            {
                return false;
            }

            // Belt takes precedence over the backpack when both hold a matching item.
            if (_belt.GetFirstItem(ItemForPick) != null)
            {
                _checkedItem = _belt.GetFirstItem(ItemForPick);
            }
            else
            {
                _checkedItem = _backpack.GetFirstItem(ItemForPick);
            }

            // The enum name is compared as a string, e.g. ThingUse.PickAxe gives "PickAxe".
            return _helperRaycast.IsRayCast() && _helperRaycast.GetUseItem() == ItemForPick.ToString();
        }

        private void PickResOnIsland()
        {
            Collider coll = _helperRaycast.GetCollider();
            if (coll != null)
            {
                _pickaxeHit.Fire(coll.gameObject);
                Spark spark = coll.GetComponentInChildren<Spark>();
                if (spark != null)
                {
                    spark.Show(_helperRaycast.GetHitPoint());
                }

                PlaySoundOnPickup();
                UseItem();
            }
            // Cleared even when nothing was hit, so the activity never stays stuck in use.
            _isUse = false;
        }

        private void UseItem()
        {
            var cell = FindUsedCell();
            cell?.UseItem();
        }

        public float GetDurability()
        {
            var cell = FindUsedCell();
            // Reports the durability of the belt or backpack cell FindUsedCell picks, or 0 when
            // none holds the item.
            return cell == null ? 0 : cell.DurabilityPercent;
        }

        private Containers.Models.Cell FindUsedCell()
        {
            // -1 means absent; the belt is searched before the backpack, the same order Check
            // uses.
            var index = _belt.GetFirstIndex(ItemForPick);
            if (index != -1)
            {
                return _belt.Storage.Cells[index];
            }
            
            index = _backpack.GetFirstIndex(ItemForPick);
            return index == -1 ? null : _backpack.Storage.Cells[index];
        }

        public void Act(Item item = null)
        {
            if (_isUse)
                return;

            // Does nothing until a Check has found a matching item.
            if (_checkedItem == null)
                return;

            _isUse = true;
            if (_helperRaycast.GetUseItem() == "None")
            {
                PickResOnIsland();
                return;
            }
            UpdateAudioData(_checkedItem.Uid.Uid);
            // Clears the arms before drawing the checked item, then plays its use animation with
            // PickResOnIsland as the completion callback.
            _arms.Disable();
            _arms.Draw(_checkedItem.Uid.Uid);
            _arms.Use(ItemForPick, PickResOnIsland, PlayRandomInAudio);

        }
        public bool IsUse() => _isUse;

        public void Disable()
        {
            // Frees the activity so a later Act can start again.
            _isUse = false;
        }

        public void Step()
        {
        }

        protected void PlaySoundOnPickup()
        {
            PlayRandomOutAudio();
        }
    }
}
