/*
 * Six aliases, Nothing through Portal, all equal None, so they compare equal and no two can share
 * one switch.
 */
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
        Nothing = None,
        HUD = None,
        Active = None,
        General = None,
        Play = None,
        Portal = None
    }
}
