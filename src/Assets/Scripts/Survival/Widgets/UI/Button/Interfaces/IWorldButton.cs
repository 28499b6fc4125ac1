/*
 * Single-method contract: a parameterless, void OnClick call.
 */
namespace Survival.Widgets.UI.Button.Interfaces
{
    public interface IWorldButton
    {
        void OnClick();
    }
}
