namespace Survival.Ai.Components.Interfaces
{
    /// <summary>
    /// Write-only Pause flag; IAttacker, ILocator and IMover extend it.
    /// </summary>
    public interface IPause
    {
        bool Pause { set; }
    }
}
