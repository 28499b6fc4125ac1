/*
 * Axe variant of PickWithItem: it looks for ThingUse.Axe items in belt and backpack, matches
 * targets whose required use item is "Axe", and shows the "icon_axe" icon.
 */
using UnityEngine;
using Containers.Controllers;
using Other;
using Survival.Islands.ResOnIsland;
using Survival.Models;
using Zenject;
using Survival.Drawers;
using Things.Enums;

namespace Survival.Activities
{
    public class PickWithAxe : PickWithItem
    {
        public PickWithAxe(ArmsData armsData, AudioPlayer audioPlayer, [Inject(Id = "Backpack")] StackContainer backpack, 
            [Inject(Id = "Belt")] StackContainer belt, SpawningResOnIslandManager.PickaxeHit pickaxeHit, 
            ArmsDrawer arms, HelperRaycastForPickRes helperRaycast) 
            : base(armsData, audioPlayer, backpack, belt, pickaxeHit, arms, helperRaycast)
        {

        }

        public override ThingUse ItemForPick => ThingUse.Axe;
        public override string Icon => "icon_axe";
    }
}
