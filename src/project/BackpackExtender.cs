/*
 * Grows the backpack to its next configured size. Extend reads the current cell count of the
 * storage bound under the "backpack" id, asks the settings for the size that follows it, and has
 * the containers factory resize the backpack to that size.
 */
using Containers;
using Containers.Controllers;
using Other.UISupport;
using Survival.Drag;
using Things.Models;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.ModernShop.Other {
  public class BackpackExtender {
    private readonly IStorage _inventory;
    private readonly ContainersFactory _containersFactory;
    private readonly ExtendableBackpackSettings _settings;

    public BackpackExtender([Inject(Id = "backpack")] IStorage inventory,
      ContainersFactory containersFactory, 
      ExtendableBackpackSettings settings) {
      _inventory = inventory;
      _containersFactory = containersFactory;
      _settings = settings;
    }

    public void Extend() {
      // The lookup is keyed by the "Backpack" name and the current cell count, so each call moves
      // the backpack up by at most one step.
      var nextSize = _settings.NextSize("Backpack", _inventory.Cells.Length);
      // A result of 0 means no next size, so the backpack is left as it is.
      if (nextSize == 0) {
        return;
      }

      _containersFactory.ResizeBackpack(nextSize);
    }
  }
}
