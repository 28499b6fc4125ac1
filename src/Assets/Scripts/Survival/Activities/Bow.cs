/*
 * Bow weapon that adds nothing to LongrangeWeapon except its ThingUse type; all shooting behaviour
 * comes from the base class.
 */
using Containers.Controllers;
using Acme.Utils;
using DamageSystem;
using Installers;
using Other;
using Survival.Drawers;
using Survival.Models;
using Survival.Signals;
using Survival.Weapon.Models;
using Things.Enums;
using Zenject;
using Signal = Survival.Signals.LongrangeHit;

namespace Survival.Activities
{
    public class Bow : LongrangeWeapon
    {
        /// <summary>
        /// Zenject supplies the belt and backpack containers by Id, since both share the
        /// StackContainer type. Every dependency is forwarded unchanged to the base.
        /// </summary>
        public Bow(
            ArmsData armsData, AudioPlayer audioPlayer, WeaponModels weaponModels,
            DamageManager damageManager, ArmsDrawer arms, GameTimer gameTimer,
            EndGameTimer endGameTimer, [Inject(Id = "Belt")] StackContainer belt, Signal longrangeHit, [Inject(Id = "Backpack")] StackContainer backpack
        ) : base(
            armsData, audioPlayer, weaponModels, damageManager, arms,
            gameTimer, endGameTimer, belt, longrangeHit, backpack
        ) { }

        public override ThingUse Type => ThingUse.Bow;
    }
}
