/*
 * Effect with UidHead, CheckToEnd taking a string signal, and Deactivate.
 */
namespace Survival.Scales.Interfaces
{
    public interface IEffect
    {
        string UidHead { get; }

        bool CheckToEnd(string signal);
        void Deactivate();
    }
}
