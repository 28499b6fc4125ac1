namespace Survival.Ai.Components.Interfaces
{
    /// <summary>
    /// Joins IDamage and IDestroy; Initialize takes an IMortalAnimation and a float health.
    /// </summary>
    public interface IMortal : IDamage, IDestroy
    {
        void Initialize(IMortalAnimation animator, float health);
    }
}
