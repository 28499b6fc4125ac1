/*
 * Shows the no-boat pop-up's description in upper case. It moves the window under the HUD
 * controller while it acts as a pop-up and under the HUD interface otherwise, finding both by a
 * scene search.
 */
using Acme.Gui;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Islands.View.Windows.View {
  public class NoBoatWindow : UIPopupWindow1Button {
    [SerializeField] private Text _description;

    public void SetTextDescription(string text) {
      _description.text = text.ToUpper();
    }

    public void SetNormalTransform() {
      transform.parent = FindObjectOfType<UIHudInterface>().transform;
    }

    public void SetPopupTransofrm() {
            transform.parent = FindObjectOfType<UIHudController>().transform;
    }
  }
}
