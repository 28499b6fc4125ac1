/*
 * Switches a construction between its ordinary and festive look. On Awake it reads the static skin
 * flag once. It turns on the festive object when the flag is set and the ordinary one otherwise,
 * and either object may be left unassigned. A later change to the flag only shows on objects that
 * wake up after it.
 */
using UnityEngine;

namespace DefaultNamespace.NewYear {
  public class NewYearConstructionChanger : MonoBehaviour {
    [SerializeField] private GameObject _ordinary;
    [SerializeField] private GameObject _newYear;

    private bool _isNewYearSkin;

    private void Awake() {
      ChangeSkin();
    }

    private void ChangeSkin() {
      _isNewYearSkin = NewYearWindowManager.NewYearSkin;
      if (_ordinary != null) {
        _ordinary.SetActive(!_isNewYearSkin);
      }
      if (_newYear != null) {
        _newYear.SetActive(_isNewYearSkin);
      }
    }
  }
}
