/*
 * Wears down equipped gear when the damage source reports a hit. The constructor subscribes and
 * LateDispose unsubscribes. On each hit that is not hunger or thirst, and only outside sandbox
 * mode, one random equipment cell that still has durability is used by one point.
 */
using System;
using System.Collections.Generic;
using Containers;
using Containers.Models;
using Save;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DamageSystem
{
    public class ArmorDamage : ILateDisposable
    {
        readonly Damage   _damage;
        IStorage          _equipment;

        public ArmorDamage(Damage damage, [Inject(Id = "equipment")] IStorage equipment)
        {
            _damage = damage;
            _equipment = equipment;
            _damage.Listen(OnDamage);
        }

        public void LateDispose()
        {
            _damage.Unlisten(OnDamage);
        }

        void OnDamage(string type, int value)
        {
            if (SaveGameManager.SandboxEnabled) return;
            if (type.Equals("Hunger") || type.Equals("Thirst")) return;

            List <Cell> cells = new List<Cell>();
            
            foreach (Cell cell in _equipment.Cells) 
            {
                if (cell != null && cell.Durability > 0)
                {
                    cells.Add(cell);
                }
            }
            
            if (cells.Count == 0)
            {
                return;
            }
            
            // The int overload of Range excludes its upper bound, so the index always falls inside
            // the list; three eligible cells give 0, 1 or 2.
            int randomIndex = UnityEngine.Random.Range(0, cells.Count);
            int val = 1;
            
            cells[randomIndex].UseItem(val);
        }
    }
}
