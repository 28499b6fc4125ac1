/*
 * A single rubric button in the shop. Set fills the icon and name and hides every optional extra.
 * The other methods then switch on lines, a ribbon, a mail counter, a "soon" label, a red mark or
 * the selected highlight one by one.
 */
using ModernShop.Cells;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.ModernShop {
  public class RubricButton : UISimpleButton {
    [SerializeField] private Image _icon;
    [SerializeField] private Text _name;
    [SerializeField] private GameObject _selectImage;

    [Header("Только для почты")]
    [SerializeField] private GameObject _mailMark;
    [SerializeField] private Text _mailCounter;

    [Header("Спец. вариации рубрик")]
    [SerializeField] private GameObject _lineUp;
    [SerializeField] private GameObject _lineBottom;
    [SerializeField] private ModernShopRibbon _ribbon;
    [SerializeField] private Text _soon;
    [SerializeField] private GameObject _redMarkImage;
    [Inject] private ModernShopData _data;
    /// <summary>
    /// Resets the ribbon, lines, mail mark and soon label, so extras from any earlier Set do not
    /// remain. The red mark and the selection highlight are not reset here.
    /// </summary>
    public void Set(string icon, string name) {
      UISupport.SetSprite(_icon, icon);
      _name.text = name;
      _ribbon.gameObject.SetActive(false);
      _lineBottom.gameObject.SetActive(false);
      _lineUp.gameObject.SetActive(false);
      _mailMark.SetActive(false);
      _soon.gameObject.SetActive(false);
    }

    public void Select(bool enable) {
      _selectImage.SetActive(enable);
    }

    /// <summary>
    /// The counter text is written even when the count is 0 or less and the mark is hidden.
    /// </summary>
    public void SetMailCounter(int count) {
      _mailMark.SetActive(count > 0);
      _mailCounter.text = count.ToString();
    }

    public void SetLines(bool lineUp, bool lineBottom) {
      _lineUp.SetActive(lineUp);
      _lineBottom.SetActive(lineBottom);
    }

    public void SetRibbon(TypeRibbon type) {
      _ribbon.Set(type);
      _ribbon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fades the icon and name to half opacity while keeping their colour, and shows the lowercased
    /// soon text. Nothing here restores the opacity.
    /// </summary>
    public void SetSoon(string soonText) {
      var color = _icon.color;
      color.a = 0.5f;
      _icon.color = color;
      color = _name.color;
      color.a = 0.5f;
      _name.color = color;

      _soon.text = soonText.ToLower();
      _soon.gameObject.SetActive(true);
    }

    public void SetRedMark(bool isRedMark) {
      _redMarkImage.SetActive(isRedMark);
    }
  }
}
