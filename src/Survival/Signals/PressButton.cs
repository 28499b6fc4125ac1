/*
 * Declares a Zenject signal that carries one HudControlsManager.TypeButtons value.
 */
namespace Survival.Signals
{
    using Survival.Windows.Panels;
    using Zenject;

    public class PressButton : Signal<HudControlsManager.TypeButtons, PressButton>
    {
    }
}
