/*
 * Trigger volume that records whether the player is inside it and, while so, the player's position
 * on each physics step. SoldierMove and SoldierAttack read the shared PlayerPosition, and Coords
 * keep their last value after the player leaves.
 */
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
    public class ZombieVision : MonoBehaviour
    {
        public PlayerPosition PlayerPos = new PlayerPosition();

        private void OnTriggerExit(Collider other)
        {
            if (other.tag == "Player")
            {
                PlayerPos.IsPlayerFound = false;
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.tag == "Player")
            {
                PlayerPos.IsPlayerFound = true;
                PlayerPos.Coords = other.transform.position;
            }
        }

        public class PlayerPosition
        {
            public bool IsPlayerFound;
            public Vector3 Coords;
        }
    }
}
