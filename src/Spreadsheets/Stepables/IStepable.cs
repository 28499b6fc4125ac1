/*
 * A contract for objects given steps, which report whether they are paused.
 */
namespace Spreadsheets.Stepables
{
    public interface IStepable
    {
        bool IsPaused { get; }

        void Step();
    }
}
