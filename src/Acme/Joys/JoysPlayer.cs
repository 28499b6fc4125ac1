using System;

namespace Acme.Joys
{
    // The player's controls: move (Straight, Sideways), look (Yaw, Pitch) and the look sensitivity.
    [Serializable]
    public class JoysPlayer
    {
        public float Sensitivity = 1f;

        public Axis Straight = new Axis();
        public Axis Sideways = new Axis();
        public Axis Yaw = new Axis();
        public Axis Pitch = new Axis();
    }
}
