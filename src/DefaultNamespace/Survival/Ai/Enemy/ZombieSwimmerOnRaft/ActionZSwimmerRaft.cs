/*
 * Actions of a zombie swimmer on the raft, starting at Idle = 0.
 */
namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerOnRaft
{
    public enum ActionZSwimmerRaft
    {
        Idle = 0,
        Jump,
        Swim,
        Swim2,
        Attack,
        Die,
        MakePickable
    }
}
