using Zenject;

namespace LoadLevelManager.Signals
{
    // Fired by LevelManager just before the active scene is replaced.
    public class UnloadLevel : Signal<UnloadLevel>
    {
    }
}
