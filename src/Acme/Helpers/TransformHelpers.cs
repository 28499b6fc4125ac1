/*
 * Destroys each child of a transform; Object.Destroy is deferred to the end of the frame, so
 * childCount does not shrink during the loop.
 */
using UnityEngine;

namespace Acme.Helpers
{
    public static class TransformHelpers
    {
        public static void DestroyChildren(this Transform transform)
        {
            for (var i = transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
