namespace Survival.Ai.Components.Interfaces
{
    /// <summary>
    /// Two parameterless calls, GetHit and Die; IMortal.Initialize takes an instance.
    /// </summary>
    public interface IMortalAnimation
    {
        void GetHit();
        void Die();
    }
}
