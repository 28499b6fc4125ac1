/*
 * Single callback receiving a bool result of player detection.
 */
namespace Survival
{
    public interface IPlayerDetect
    {
        void PlayerDetect(bool result);
    }
}
