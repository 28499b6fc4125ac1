/*
 * Lifecycle contract for enemy actions: listen, unlisten, stop, pause and resume.
 */
namespace DefaultNamespace.Survival.Ai.Enemy.Interfaces
{
    public interface IEnemyAct
    {
        void Listen();
        void Unlisten();
        void Stop();
        void Pause();
        void Resume();
    }
}
