/*
 * Bare-hands variant of PickWithItem with ItemForPick None. Check needs the helper raycast to
 * report "None", so Act gathers at once through PickResOnIsland without drawing or animating the
 * arms.
 */
using UnityEngine;
using Containers.Controllers;
using Other;
using Survival.Islands.ResOnIsland;
using Survival.Models;
using Survival.Drawers;
using Things.Enums;
using Zenject;

namespace Survival.Activities
{
    public class PickWithEmptyHands : PickWithItem
    {
        public PickWithEmptyHands(ArmsData armsData, AudioPlayer audioPlayer, [Inject(Id = "Backpack")] StackContainer backpack, [Inject(Id = "Belt")] StackContainer belt, 
            SpawningResOnIslandManager.PickaxeHit pickaxeHit, ArmsDrawer arms, HelperRaycastForPickRes helperRaycast) 
            : base(armsData, audioPlayer, backpack, belt, pickaxeHit, arms, helperRaycast)
        {

        }

        public override ThingUse ItemForPick => ThingUse.None;
        public override string Icon => "function_icon_06";
    }
}
