/*
 * Shows an island's requirement pop-up: an upper-cased description, an island icon, and rows
 * cloned from a cell prefab. Each created row is tracked in _cells, so ClearCells can destroy all
 * of them and empty the list before the next set is built.
 */
using System.Collections.Generic;
using DefaultNamespace.Survival.Islands.View.Windows.View;
using ModestTree;
using Other.UISupport;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Islands.View.Windows.View {
  public class IslandConditionsView : UIPopupWindow1Button {
    [SerializeField] private Text _description;
    [SerializeField] private Image _icon;
    [SerializeField] private Transform _placeForCells;
    [SerializeField] private IslandConditionCell _cellPrefab;
    private List<IslandConditionCell> _cells = new List<IslandConditionCell>();

    public void SetIcon(string sprite) {
      Debug.Log("set sprite " + sprite);
      UISupport.SetSprite(_icon, sprite);
    }

    public void SetTextDescription(string text) {
      _description.text = text.ToUpper();
    }

    public void ClearCells() {
      if ( !_cells.IsEmpty() ) {
        foreach ( var cell in _cells ) {
          Destroy(cell.gameObject);
        }

        _cells.Clear();
      }
    }

    public void CreateCell(string sprite, string description, int amount) {
      Debug.Log("sprite=" + sprite);
      Debug.Log("descr=" + description);
      Debug.Log("amount=" + amount);
      // Passing false keeps the prefab's local position, rotation and scale relative to the cell
      // area instead of preserving world space.
      var cell = Instantiate(_cellPrefab, _placeForCells, false);
      UISupport.SetSprite(cell.Image,sprite);
      cell.Description.text = description;
      cell.Amount.text = amount.ToString();
      cell.gameObject.SetActive(true);
      _cells.Add(cell);
    }
  }
}
