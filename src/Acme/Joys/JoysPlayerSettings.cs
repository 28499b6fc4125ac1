/*
 * A project asset that holds one JoysPlayer set of axes and sensitivity.
 */
using UnityEngine;

namespace Acme.Joys
{
    [CreateAssetMenu(menuName = "Joys Player Settings", fileName = "JoysPlayerSettings")]
    public class JoysPlayerSettings : ScriptableObject
    {
        public JoysPlayer Joys = new JoysPlayer();
    }
}
