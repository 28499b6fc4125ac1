/*
 * Forwards damage to two HUD effects: the screen effect gets the amount divided by 6 (12 damage
 * gives 2.0), and the zone effect gets it divided by 8 along with the damage vector.
 */
using Acme.Gui.Abstractions;
using UnityEngine;
using Zenject;

namespace Survival.Views.Panels
{
	public class UIHudDamagePanel : AbstractPanel
	{
		[SerializeField] private Survival.Widgets.UIAlphaDecaying _damageScreen;
		[SerializeField] private Survival.Widgets.UIZoneDamage _zoneDamage;

		public void OnDamage(int amount)
		{
			_damageScreen.Act(amount/6f);
		}

		public void OnDamageZone(int amount, Vector3 damage)
		{
			_zoneDamage.Act(amount/8f, damage);
		}
	}
}
