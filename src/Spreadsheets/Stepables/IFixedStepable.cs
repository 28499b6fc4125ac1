/*
 * A contract for objects given fixed steps, which report whether they are paused.
 */
namespace Spreadsheets.Stepables
{
    public interface IFixedStepable
    {
        bool IsPaused { get; }

        void FixedStep();
    }
}
