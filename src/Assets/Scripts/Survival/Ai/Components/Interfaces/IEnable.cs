/*
 * SetEnable takes one bool; IAttacker extends this interface.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface IEnable
    {
        void SetEnable(bool enable);
    }
}
