/*
 * Ten enemy manager kinds numbered implicitly from zero, so Crab is the default and Shark is nine.
 */
namespace Survival.Ai.Enemy.Models
{
    public enum TypeManager
    {
        Crab,
        Spider,
        ZombieTutorial,
        ZombieSwimmer,
        ZombieSwimmerOnRaft,
        ZombieCommando,
        ZombieCommandoOnRaft,
        ZombieSoldier,
        ZombieWalking,
        Shark
    }
}
