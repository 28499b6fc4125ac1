namespace Survival.Signals
{
    using Zenject;

    public class PressButton : Signal<HudControlsManager.TypeButtons, PressButton>
    {
    }
}
