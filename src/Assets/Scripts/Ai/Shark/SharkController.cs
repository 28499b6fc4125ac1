/*
 * Holds the movement settings it is given; Settings defaults to a velocity of 3 and an angular
 * value of 6.
 */
using Survival.Ai.SearchPath;
using UnityEngine;

namespace Survival.Ai.Shark {
    public class SharkController {
        private readonly Settings _settings;

        public SharkController(Settings settings) {
            _settings = settings;
        }

        public class Settings {
            public float Velocity = 3f;
            public float Angular = 6f;
        }
    }
}
