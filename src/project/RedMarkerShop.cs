/*
 * Shows a shop marker from an integer. A negative value hides it, 0 shows "!", and a positive
 * number shows that number.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.ModernShop.Other {
  public class RedMarkerShop : MonoBehaviour {
    [SerializeField] private Text _txt;
    public void Show(int mark) {
      gameObject.SetActive(mark >= 0);
      _txt.text = mark != 0 ? mark.ToString() : "!";
    }
}
}
