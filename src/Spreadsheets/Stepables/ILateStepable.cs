/*
 * A contract for objects given late steps, which report whether they are paused.
 */
namespace Spreadsheets.Stepables
{
    public interface ILateStepable
    {
        bool IsPaused { get; }

        void LateStep();
    }
}
