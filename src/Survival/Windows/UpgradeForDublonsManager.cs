namespace Survival.Windows
{
    // Bound in SurvivalInstaller; no window of the game opens it and it has no view, so it holds nothing.
    public class UpgradeForDublonsManager
    {
    }
}
