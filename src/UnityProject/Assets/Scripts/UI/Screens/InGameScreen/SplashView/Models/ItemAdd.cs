/*
 * Data for an item-received splash; the two-argument constructor leaves Subs null, which
 * SplashView treats as no sub-lines.
 */
using UnityEngine;

namespace Survival.Views.PrimitiveView.Models
{
	public struct ItemAdd
	{
		public Sprite Icon;

		public string Name;

		public SplashSub[] Subs;

		public ItemAdd(Sprite icon, string name, SplashSub[] subs)
		{
			Icon = icon;
			Name = name;
			Subs = subs;
		}

		public ItemAdd(Sprite icon, string name)
		{
			Icon = icon;
			Name = name;
			Subs = null;
		}
	}
}
