using System;

namespace Save.Models
{
    // A saved vital (health, hunger or thirst) of the player.
    [Serializable]
    public class Status
    {
        public int Value;
        public int Step;
        public float AdvTimer;
        public float Timer;
    }
}
