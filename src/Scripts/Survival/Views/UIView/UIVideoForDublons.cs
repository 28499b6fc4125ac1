/*
 * Empty subclass that reuses UIItemsPurchasePopup unchanged under a distinct type.
 */
using Survival.Widgets.UI.Button;
namespace Survival.Views.UIView
{
	public class UIVideoForDublons : UIItemsPurchasePopup
	{
	}
}
