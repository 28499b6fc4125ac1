/*
 * Holds the icon and the two texts of one requirement row, filled in by IslandConditionsView.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.Survival.Islands.View.Windows.View {
  public class IslandConditionCell : MonoBehaviour {
    public Image Image;
    public Text Description;
    public Text Amount;
  }
}
