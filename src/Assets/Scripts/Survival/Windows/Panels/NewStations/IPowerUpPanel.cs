/*
 * Initialize takes bonus text before and after, plus the current level.
 */
namespace Survival.Windows.Panels.NewStations
{
    public interface IPowerUpPanel
    {
        void Initialize(string bonusBefore, string bonusAfter, int currentLevel);
    }
}
