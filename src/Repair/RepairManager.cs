/*
 * Open remembers the cell and shows the panel with the price and two callbacks. OnRepair asks for
 * the dublons through DublonSubtract. Its success callback repairs the cell, raises the cell's
 * durability update and closes. _cell holds the offered item between Open and Close.
 */
using Containers.Models;
using Dublons.Signals;
using UnityEngine;

namespace Repair
{
    // Restores a worn tool or cloth to full durability for dublons: the item's cost times its wear.
    public class RepairManager
    {
        private readonly RepairPanelView _view;
        private readonly DublonSignals _dublonSignals;

        private Cell _cell;

        public RepairManager(RepairPanelView view, DublonSignals dublonSignals)
        {
            _view = view;
            _dublonSignals = dublonSignals;
        }

        public void Open(Cell cell)
        {
            if (cell == null || cell.Thing == null)
            {
                return;
            }

            _cell = cell;
            _view.Show(cell.Thing.Icon, Price(cell), OnRepair, Close);
        }

        private static int Price(Cell cell)
        {
            // Never less than 1 dublon; for example, cost 10 at 35% durability gives ceil(0.65 ×
            // 10) = 7, and an unworn item still costs 1.
            return Mathf.Max(1, Mathf.CeilToInt((1f - cell.DurabilityPercent) * cell.Thing.Cost));
        }

        private void OnRepair()
        {
            // Kept in a local, so the success callback still has the item even if Close has
            // cleared _cell before the payment completes.
            var cell = _cell;
            if (cell == null || cell.Thing == null)
            {
                Close();
                return;
            }

            _dublonSignals.DublonSubtract.Fire(Price(cell), () =>
            {
                cell.Repair();
                cell.OnUpdateDurability?.Invoke();
                Close();
            }, null, "repair");
        }

        private void Close()
        {
            _cell = null;
            _view.Hide();
        }
    }
}
