using Zenject;

namespace Survival.Signals
{
    /// <summary>
    /// Посылается, чтобы ещё раз создать рандомные предметы NPC
    /// для предметов, плавающих в воде
    /// </summary>
    public class RenewSpawnFloatingItems : Signal<RenewSpawnFloatingItems> { }
}
