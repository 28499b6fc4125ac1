/*
 * Extensions that switch a GameObject, or a component's GameObject, on or off, ignoring null and
 * calling SetActive only when the object's own flag differs from the target.
 */
using UnityEngine;

namespace Acme.Helpers
{
    public static class GameObjectHelpers
    {
        public static void Activate(this GameObject gameObject)
        {
            // Checks activeSelf, not activeInHierarchy, so an object that is itself active under
            // an inactive parent is left as it is.
            if (gameObject != null && !gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }

        public static void Deactivate(this GameObject gameObject)
        {
            if (gameObject != null && gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The component overloads pass to the GameObject ones, so a null component does nothing.
        /// </summary>
        public static void Activate(this Component component)
        {
            if (component != null)
            {
                component.gameObject.Activate();
            }
        }

        public static void Deactivate(this Component component)
        {
            if (component != null)
            {
                component.gameObject.Deactivate();
            }
        }
    }
}
