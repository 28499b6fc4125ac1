using UnityEngine;

namespace Construct.Replace
{
    // The crosshair shown while choosing a building to replace; its position is the screen point aimed at.
    public class AimCursor : MonoBehaviour
    {
        private void OnEnable()
        {
            transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }
}
