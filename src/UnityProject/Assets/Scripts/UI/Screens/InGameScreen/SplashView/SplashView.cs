/*
 * Plays the item-received splash. The icon and title are replaced only when they are given. Subs
 * are mapped in order onto the fixed SubMessage slots. The Show trigger is then delayed, and the
 * delay is longer while a LevelUp animation is playing.
 */
using System;
using Acme.Helpers;
using DG.Tweening;
using Other;
using Survival.Views.PrimitiveView.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.PrimitiveView
{
	public class SplashView : MonoBehaviour
	{
		[Header("----- Item Grand -----")]
		[SerializeField]
		private Animator _animItem;

		[SerializeField]
		private Image _itemImage;

		[SerializeField]
		private Text _itemTitle;

		[SerializeField]
		private Text _itemDescription;

		[SerializeField]
		private SubMessage[] _messages;

		/// <summary>
		/// True when the first clip on layer 0 is named "SplashReward"; any exception is logged and
		/// reported as false.
		/// </summary>
		public bool IsAnimate()
		{
			try
			{
				AnimatorClipInfo[] array = _animItem.GetCurrentAnimatorClipInfo(0);
				return array.Length > 0 && array[0].clip.name == "SplashReward";
			}
			catch (Exception ex)
			{
				Debug.LogError("Странно, но не найдено анимации в splash view " + ex.Message);
				return false;
			}
		}

		public void ShowItemGet(ItemAdd item)
		{
			// A null icon or an empty name keeps the previous image or title.
			if (item.Icon != null)
			{
				_itemImage.sprite = item.Icon;
			}
			if (!string.IsNullOrEmpty(item.Name))
			{
				_itemTitle.text = item.Name;
			}
			if (item.Subs == null || item.Subs.Length == 0)
			{
				DisableAllSubs();
			}
			else
			{
				int num = 0;
				SubMessage[] messages = _messages;
				foreach (SubMessage subMessage in messages)
				{
					// Slots past the number of subs are deactivated. With 3 slots and 2 subs,
					// slots 0 and 1 are filled and slot 2 is hidden; subs beyond the slot count
					// are ignored.
					if (num + 1 > item.Subs.Length)
					{
						if (subMessage != null)
						{
							subMessage.Deactivate();
						}
					}
					else if (subMessage != null)
					{
						subMessage.Activate();
						subMessage.Set(item.Subs[num].Icon, item.Subs[num].Text, item.Subs[num].Background);
					}
					num++;
				}
			}
			LevelUp levelUp = UnityEngine.Object.FindObjectOfType<LevelUp>();
			// Waits 6 s while an active LevelUp is animating, and 0.5 s otherwise.
			float num2 = ((!(levelUp == null) && levelUp.gameObject.activeInHierarchy && levelUp.gameObject.activeSelf && levelUp.IsAnimate()) ? 6f : 0.5f);
			DOVirtual.DelayedCall(num2, delegate
			{
				_animItem.SetTrigger("Show");
			});
		}

		private void DisableAllSubs()
		{
			SubMessage[] messages = _messages;
			foreach (SubMessage subMessage in messages)
			{
				subMessage.Deactivate();
			}
		}
	}
}
