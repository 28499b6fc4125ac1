namespace Survival.Signals
{
    using Windows.Panels;
    using Zenject;

    public class PressButton : Signal<HudControlsManager.TypeButtons, PressButton>
    {
    }
}
