/*
 * One sub-line of an item splash, with its three strings passed to SubMessage.Set.
 */
namespace Survival.Views.PrimitiveView.Models
{
	public struct SplashSub
	{
		public string Icon;

		public string Text;

		public string Background;

		public SplashSub(string icon, string text, string background)
		{
			Icon = icon;
			Text = text;
			Background = background;
		}
	}
}
