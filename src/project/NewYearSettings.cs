/*
 * A settings asset for the festive event. It holds the uid of the item used as currency, a list of
 * currency packs with an amount and per-platform costs, and the currency prices of the second and
 * third window buttons.
 */
using System;
using UnityEngine;

namespace DefaultNamespace.NewYear {
  [CreateAssetMenu(menuName = "Settings/NewYear", fileName = "NewYear")]
  public class NewYearSettings : ScriptableObject {
    public string UidItem = "NewYearBall";
    public NewYearPurchaseValue[] PurchaseNewYearCurrency;
    public int CostButton2;
    public int CostButton3;

    [Serializable]
    public class NewYearPurchaseValue {
      public int AmountItem;
      public int AndroidCost;
      public int IOSCost;
    }
  }
}
