/*
 * The festive window's buttons and labels. Listen connects buttons 0 to 2 to the three actions in
 * order, and the two info buttons to onInfo with page numbers 1 and 2. SetButtonPurchased swaps a
 * buy button for its purchased marker by the same index. The other setters only write text.
 */
using System;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.NewYear {
  public class NewYearWindowView : SlidingWindowPrefab {
    [SerializeField] private UISimpleButton[] _buttons;
    [SerializeField] private UISimpleButton _closeButton;
    [SerializeField] private GameObject[] _purchasedButtons;
    [SerializeField] private UISimpleButton[] _infoButtons;
    [SerializeField] private Text _textCostButton2;
    [SerializeField] private Text _textCostButton3;

    [SerializeField] private Text _textCounterEndAction;

    public void Listen(Action onFirst, Action onSecond, Action onThird, Action onClose, Action<int> onInfo) {
      _buttons[0].Listen(onFirst);
      _buttons[1].Listen(onSecond);
      _buttons[2].Listen(onThird);
      // Page numbers start at 1 to match the info popup's 1-based page switching.
      _infoButtons[0].Listen(onInfo, 1);
      _infoButtons[1].Listen(onInfo, 2);
      _closeButton.Listen(onClose);
    }

    public override void Unlisten() {
      for (var i = 0; i < _buttons.Length; i++) {
        _buttons[i].Unlisten();
      }

      for (var i = 0; i < _infoButtons.Length; i++) {
        _infoButtons[i].Unlisten();
      }
    }

    /// <summary>
    /// When no purchased marker is assigned at that index, the buy button also stays visible.
    /// </summary>
    public void SetButtonPurchased(int index) {
      if (_purchasedButtons[index] == null) {
        return;
      }
      
      _purchasedButtons[index].SetActive(true);
      _buttons[index].gameObject.SetActive(false);
    }

    public void SetCostButtons(int costButton2, int costButton3) {
      _textCostButton2.text = costButton2.ToString();
      _textCostButton3.text = costButton3.ToString();
    }

    public void SetEndCounter(string counter) {
      _textCounterEndAction.text = counter;
    }
  }
}
