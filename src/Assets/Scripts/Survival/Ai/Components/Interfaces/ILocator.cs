namespace Survival.Ai.Components.Interfaces
{
    /// <summary>
    /// Pausable locator set up with an ILocatorController and a float radius.
    /// </summary>
    public interface ILocator : IPause
    {
        void InitializeLocator(ILocatorController locatorController, float radius);
    }
}
