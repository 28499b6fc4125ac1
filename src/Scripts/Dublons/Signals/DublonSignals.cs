/*
 * Groups the subtract, delayed-subtract and add signal instances, which the container supplies, so
 * that consumers such as the dublon manager take a single dependency.
 */
namespace Dublons.Signals
{
    /// <summary>
    /// Signals by dublons
    /// </summary>
    public class DublonSignals
    {
        public readonly Subtract DublonSubtract;
        public readonly DelayedSubtract DublonDelayedSubtract;
        public readonly Add DublonAdd;

        public DublonSignals(Subtract dublonSubtract, DelayedSubtract dublonDelayedSubtract, Add dublonAdd)
        {
            DublonSubtract = dublonSubtract;
            DublonDelayedSubtract = dublonDelayedSubtract;
            DublonAdd = dublonAdd;
        }
    }
}
