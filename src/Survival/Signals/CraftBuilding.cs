namespace Survival.Signals
{
    using Containers.Models;
    using System;
    using Things.Models;
    using Zenject;

    /// <summary>
    /// Посылается при создании строения
    /// </summary>
    /// <remarks> action1 - запустится при отмене
    /// action 2 - если не было попытки создания строения
    /// </remarks>
    public class CraftBuilding : Signal<Cell, Action, Action, Action, CraftBuilding> { }
}
