/*
 * Writes a duration as a whole count of hours or days plus a localized unit word. Each unit array
 * has three forms: index 0 for a count of 1, index 1 for 2, and index 2 for everything else.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Controllers.Processes.Windows.BuyMore
{
	[RequireComponent(typeof(Text))]
	public class BuyMorePrintTime : MonoBehaviour
	{
		private Text _text;
		private void Start()
		{
			_text = GetComponent<Text>();
		}

		public void Set(int timeInSeconds, string[] hours, string[] days)
		{
			// Set can be called before Unity runs Start, so it fetches the Text here instead.
			if (_text == null)
				Start();
			if (timeInSeconds < 86400)
			{
				// Integer division truncates. 5400 s gives 1 hour, and 1800 s gives 0, which takes
				// the third form.
				var time = timeInSeconds / 3600;
				_text.text = time + " ";
				if (time == 1)
				{
					_text.text += hours[0];
				}
				else if (time == 2)
				{
					_text.text += hours[1];
				}
				else
				{
					_text.text += hours[2];
				}
			}
			else
			{
				// 172800 s gives 2 days. Below 86400 s the hour branch is used instead.
				var time = timeInSeconds / 86400;
				_text.text = time + " ";
				if (time == 1)
				{
					_text.text += days[0];
				}
				else if (time == 2)
				{
					_text.text += days[1];
				}
				else
				{
					_text.text += days[2];
				}
			}
		}
    }
}
