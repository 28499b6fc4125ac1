/*
 * Deactivates its own GameObject when OnAnimationDone is called.
 */
using UnityEngine;

namespace Survival.Widgets
{
    public class AnimationDoneDisable : MonoBehaviour
    {
        public void OnAnimationDone()
        {
            gameObject.SetActive(false);
        }
    }
}
