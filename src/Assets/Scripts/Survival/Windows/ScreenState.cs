namespace Survival.Windows
{
    public enum ScreenState
    {
        None,
        Backpack,
        Crafting,
        Pause,
        Swimming,
        Station,
        Opening,
        Map,
        Nothing,
        HUD,
        Active,
        General,
        Play,
        Portal
    }
}
