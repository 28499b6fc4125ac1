/*
 * ScriptableObject asset, created from the Survival asset menu, that holds MovementController's
 * tuning values.
 */
using UnityEngine;

namespace Survival.Controllers
{
    [CreateAssetMenu(menuName = "Survival/MovementControllerSettings", fileName = "MovementControllerSettings")]
    public class MovementControllerSettings : ScriptableObject
    {
        [SerializeField]
        private MovementController.Settings _settings;

        public MovementController.Settings Settings => _settings;
    }
}
