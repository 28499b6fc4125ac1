/*
 * Contract with a bool IsHand check and a void Use call.
 */
namespace Survival.Interfaces
{
    public interface IUseActivity
    {
        bool IsHand();
        void Use();
    }
}
