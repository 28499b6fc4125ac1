/*
 * Builds and tears down the shop panel's UI. Rubric buttons are instantiated into one container
 * and addressed by index afterwards. Lines, banners, mail cells and typed cells are instantiated
 * into the content area. The caller decides the layout: CreateRubricButton fills the index space
 * that the SetRubric methods and Listen rely on. CreateLines or RecieveLines must run before
 * Create<T> can place cells on a line. Each Destroy method destroys the GameObjects it tracks and
 * then empties its list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DefaultNamespace.ModernShop.Banners;
using DefaultNamespace.ModernShop.Mail;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace DefaultNamespace.ModernShop {
  public class ModernShopView : Acme.Gui.Abstractions.AbstractPanel {
    [Header("Рубрики")]
    [SerializeField] private Transform _placeForRubricButtons;
    [SerializeField] private RubricButton _prefabRubricButton;
    [SerializeField] private UISimpleButton _premiumButton;

    [Header("Линии")]
    [SerializeField] private Transform _placeForLines;
    [SerializeField] private GameObject _prefabLine;
    [SerializeField] private ModernShopBanner[] _modernShopBanner;

    [Header("Ячейки")]
    [SerializeField] private MailCell _emptyMailCell;
    [SerializeField] private MailCell _mailCell;
    [SerializeField] private ScrollRect _scrollRect;

    [Inject] private DiContainer _di;
    [Inject] private Acme.Localization.Controllers.LocalizationManager _localization;
    [Inject] private global::Survival.Controllers.PlayerManager _player;

    /// <summary>
    /// Index order here is the rubric order used by every index-based setter and by the uid list
    /// given to Listen.
    /// </summary>
    private readonly List<RubricButton> _rubricButtons = new List<RubricButton>();

    /// <summary>
    /// Line objects that Create&lt;T&gt; parents cells under. They are either built from the prefab
    /// or handed in from outside.
    /// </summary>
    private readonly List<GameObject> _lines = new List<GameObject>();
    /// <summary>
    /// Holds both typed cells and mail cells, so DestroyCells clears everything in the content area
    /// that was made as a cell.
    /// </summary>
    private readonly List<ModernShopBaseCellView> _cells = new List<ModernShopBaseCellView>();
    private readonly List<ModernShopBanner> _banners = new List<ModernShopBanner>();

    [Serializable]
    private class TypeAndCell {
      public TypeModernShopCell Type;
      public ModernShopBaseCellView Cell;
    }

    /// <summary>
    /// The button is injected after Set, and its red mark starts off.
    /// </summary>
    public void CreateRubricButton(string name, string icon) {
      var rubric = Object.Instantiate(_prefabRubricButton, _placeForRubricButtons, false);
      rubric.Set(icon, name);
      _di.Inject(rubric);

      _rubricButtons.Add(rubric);
      rubric.SetRedMark(false);
    }

    /// <summary>
    /// These setters index straight into the button list, so the index must come from an earlier
    /// CreateRubricButton call. Only SetMailCounter checks the range and ignores bad indices.
    /// </summary>
    public void SetRubricLines(int index, bool lineUp, bool lineBottom = false) {
      _rubricButtons[index].SetLines(lineUp, lineBottom);
    }

    public void SetRubricSoon(int index, string soonText) {
      _rubricButtons[index].SetSoon(soonText);
    }

    public void SetRedMarkOnRubric(int index, bool isRedMark) {
      _rubricButtons[index].SetRedMark(isRedMark);
    }

    public void SetRubricRibbon(int index, TypeRibbon type) {
      _rubricButtons[index].SetRibbon(type);
    }

    public void SetMailCounter(int indexMailButton, int countMessages) {
      if (indexMailButton < 0 || indexMailButton >= _rubricButtons.Count)
        return;

      _rubricButtons[indexMailButton].SetMailCounter(countMessages);
    }

    /// <summary>
    /// Any earlier lines are destroyed first, so the panel always holds exactly the requested
    /// number of fresh lines.
    /// </summary>
    public void CreateLines(int amount) {
      DestroyLines();

      for (var i = 0; i < amount; i++) {
        var line = Object.Instantiate(_prefabLine, _placeForLines, false);
        _lines.Add(line);
      }
    }

    /// <summary>
    /// Banners share the line container. Each requested type is matched to the first serialized
    /// banner with that type, and types with no match are skipped. Creating banners also hides the
    /// premium button.
    /// </summary>
    public void CreateBanners(List<ModernShopBannerType> banners, Action<ModernShopBannerType> onClick) {
      DestroyBanners();
      for (var i = 0; i < banners.Count; i++) {
        var banner = _modernShopBanner
          .FirstOrDefault(x => x.Type == banners[i]);
        if (banner != null) {
          var b = Object.Instantiate(banner, _placeForLines, false);
          b.Listen(onClick);
          _di.InjectGameObject(b.gameObject);
          _banners.Add(b);
        }
      }

      _premiumButton.gameObject.SetActive(false);
    }

    private void DestroyBanners() {
      for (var i = 0; i < _banners.Count; i++) {
        Object.Destroy(_banners[i].gameObject);
      }

      _banners.Clear();
    }

    /// <summary>
    /// Takes lines made elsewhere, for example by a separate view, as the panel's own. From then on
    /// DestroyLines will destroy them too.
    /// </summary>
    public void RecieveLines(GameObject[] lines) {
      DestroyLines();
      _lines.AddRange(lines);
    }

    public void DestroyLines() {
      for (var i = 0; i < _lines.Count; i++) {
        Object.Destroy(_lines[i]);
      }

      _lines.Clear();
    }

    /// <summary>
    /// rubricUids is matched to buttons by position, so it needs at least one uid per rubric
    /// button.
    /// </summary>
    public void Listen(Action<string> onRubric, List<string> rubricUids, Action onPremium) {
      if (_rubricButtons != null)
        for (var i = 0; i < _rubricButtons.Count; i++) {
          _rubricButtons[i].Listen(onRubric, rubricUids[i]);
        }

      _premiumButton.Listen(onPremium);
    }

    public override void Unlisten() {
      base.Unlisten();
      if (_rubricButtons != null)
        for (var i = 0; i < _rubricButtons.Count; i++) {
          _rubricButtons[i].Unlisten();
        }

      _premiumButton.Unlisten();
    }

    public void DestroyRubricButtons() {
      if (_rubricButtons == null)
        return;
      for (var i = 0; i < _rubricButtons.Count; i++) {
        if (_rubricButtons[i] != null && _rubricButtons[i].gameObject != null)
          Object.Destroy(_rubricButtons[i].gameObject);
      }

      _rubricButtons.Clear();
    }

    /// <summary>
    /// Scrolls the content back to the top, then marks only the button at indexRubric as selected.
    /// An index outside the range deselects every button.
    /// </summary>
    public void SelectRubric(int indexRubric) {
      if (_rubricButtons == null)
        return;
      _scrollRect.verticalNormalizedPosition = 1f;
      for (var i = 0; i < _rubricButtons.Count; i++) {
        _rubricButtons[i].Select(i == indexRubric);
      }
    }

    public void DestroyCells() {
      for (var i = 0; i < _cells.Count; i++) {
        _cells[i].Unlisten();
        if (_cells[i] != null && _cells[i].gameObject != null)
          Object.Destroy(_cells[i].gameObject);
      }

      _cells.Clear();
    }

    /// <summary>
    /// The destroyed cell stays in _cells, so the indices of the other cells do not shift.
    /// </summary>
    public void DestroyCell(int index) {
      if (index < 0 || index >= _cells.Count || _cells[index] == null)
        return;
      _cells[index].Unlisten();
      Object.Destroy(_cells[index].gameObject);
    }

    /// <summary>
    /// The prefab for T is resolved from the DI container and then instantiated under the given
    /// line. The new copy's GameObject is injected before it is tracked and returned.
    /// </summary>
    public T Create<T>(int line) where T : ModernShopBaseCellView {
      var prefab = _di.Resolve<T>();
      var cell = Object.Instantiate(prefab, _lines[line].transform, false);
      _di.InjectGameObject(cell.gameObject);
      _cells.Add(cell);
      return cell;
    }

    /// <summary>
    /// The cell always shows its item and the localized take caption. It is wired to onClick with
    /// its index only when isActive is true.
    /// </summary>
    public void CreateMailCell(Item item, int quantity, string name, Action<int> onClick, int index, bool isActive) {
      var cell = Object.Instantiate(_mailCell, _placeForLines, false);
      var captionTake = _localization.Get("IslandReward.Take");
      cell.Set(item, quantity, name, captionTake);
      if (isActive)
        cell.Listen(onClick, index);
      cell.SetActive(isActive);
      _cells.Add(cell);
    }

    public void CreateEmptyMailCell(string text) {
      var cell = Object.Instantiate(_emptyMailCell, _placeForLines, false);
      cell.Set(text);
      _cells.Add(cell);
    }

    /// <summary>
    /// Hides the most recently added cell without destroying it. Last throws if no cell has been
    /// created.
    /// </summary>
    public void DeactivateLast() {
      _cells.Last().gameObject.SetActive(false);
    }

    public class Thing {
      public Item Item;
      public int Quantity;

      public Thing(Item item, int quantity) {
        Item = item;
        Quantity = quantity;
      }
    }
  }
}
