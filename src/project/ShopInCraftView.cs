/*
 * Instantiates line objects from a prefab under its container and returns them. It keeps no
 * references, so whoever receives the array is responsible for destroying the lines.
 */
using UnityEngine;

namespace DefaultNamespace.ModernShop.ShopInCraft {
  public class ShopInCraftView : MonoBehaviour {
    [SerializeField] private Transform _placeForLines;
    [SerializeField] private GameObject _prefabLine;

    public GameObject[] CreateLines(int amount) {
      var lines = new GameObject[amount];
      for (var i = 0; i < amount; i++) {
        var line = Instantiate(_prefabLine, _placeForLines, false);
        lines[i] = line;
      }

      return lines;
    }
  }
}
