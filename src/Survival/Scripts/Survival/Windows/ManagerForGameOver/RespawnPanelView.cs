/*
 * Shows one respawn option's figures: food, water and health, plus text about things cleared from
 * inventory and chest when the panel has those fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GameOver
{
    public class RespawnPanelView : MonoBehaviour
    {
        [SerializeField] private Text _food;
        [SerializeField] private Text _water;
        [SerializeField] private Text _clearThingInInventory;
        [SerializeField] private Text _clearThingInChest;
        [SerializeField] private Text _hp;

        public void Set(int food, int water, string hp, string inventory, string chest)
        {
            _food.text = food.ToString();
            _water.text = water.ToString();

            // The inventory and chest fields may be left unassigned on a panel and are then
            // skipped; food, water and hp must be set.
            if (_clearThingInInventory != null)
            {
                _clearThingInInventory.text = inventory;
            }

            if (_clearThingInChest != null)
            {
                _clearThingInChest.text = chest;
            }
            
            _hp.text = hp;
        }
    }
}
