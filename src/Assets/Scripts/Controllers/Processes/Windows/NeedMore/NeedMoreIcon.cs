/*
 * Shows one purchased slot as an icon: its sprite is picked as "Cell-" plus the index, its
 * duration is printed through BuyMorePrintTime, and its countdown text is set separately.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Controllers.Processes.Windows.BuyMore
{
	[RequireComponent(typeof(Image))]
	public class NeedMoreIcon : MonoBehaviour
	{
		[SerializeField] private BuyMorePrintTime _printTime;
		[SerializeField] private Text _timer;
		
		private Image _icon;

		public void Set(int index, int timeInSeconds, string[] hours, string[] days)
		{
			// Fetched on every Set, so Set works even before Unity has run Awake or Start.
			_icon = GetComponent<Image>();
			UISupport.SetSprite(_icon, "Cell-"+index);
			_printTime.Set(timeInSeconds, hours, days);
		}

		public void SetTimer(string remainingTime)
		{
			_timer.text = remainingTime;
		}
		
		
	}
}
