/*
 * Fills the need-water or need-food pop-up with localized text, and each setter returns the
 * station name the manager then searches for in the scene.
 */
using Acme.Localization.Components;
using Survival.Views.UIView;
using UnityEngine;

namespace Survival.Islands.View.Windows.View {
  public class NeedWaterFoodWindow : UIPopupWindow1Button {
    [SerializeField] private TextLocalization _description;
    [SerializeField] private TextLocalization _button;


    public string SetNeedWater() {
      const string RainCatcher = "RainCatcher";
      _description.Set("IslandWindow.Cost", "Water");
      _button.Set(RainCatcher, "Name");
      return RainCatcher;
    }

    public string SetNeedFood() {
      const string fishNet = "FishNet";
      _description.Set("IslandWindow.Cost", "Food");
      // Unlike the water button, the food button label comes from IslandWindow.Cost, not from the
      // station's Name entry.
      _button.Set("IslandWindow.Cost", "Net");
      return fishNet;
    }
  }
}
