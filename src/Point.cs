/*
 * Finds ground points by casting a ray straight down onto a physics layer. The overloads funnel
 * into the layer-mask version. RandomInCircle retries random offsets around a centre until a ray
 * hits, and returns the centre itself once the attempt budget is spent.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Survival.Helpers
{
    public static class PointOnLayer
    {
        /// <summary>
        /// The ray starts at height maxHeight above the given x and z.
        /// </summary>
        public static Vector3? Get(float x, float z, int maxHeight, string layer)
        {
            return Get(new Vector3(x, maxHeight, z), layer);
        }

        public static Vector3? Get(float x, float z, int maxHeight, int layer)
        {
            return Get(new Vector3(x, maxHeight, z), layer);
        }

        public static Vector3? Get(Vector3 point, string layer)
        {
            int layerMask = LayerMask.GetMask(layer);
            return Get(point, layerMask);
        }

        public static Vector3? Get(Vector3 point, int layerMask)
        {
            // LayerMask.GetMask returns 0 for an unknown layer name, so a zero mask ends the
            // search with null.
            if (layerMask == 0)
            {
                Debug.LogError($"Can't find layer = '{LayerMask.LayerToName(layerMask)}'");
                return null;
            }

            // Ray length is twice the start height, so a ray from y 100 reaches down to y -100.
            if (Physics.Raycast(point, Vector3.down, out var hit, point.y * 2, layerMask))
                return hit.point;
            return null;
        }

        public static Vector3 RandomInCircle(int layerMask, Vector3 centr, float radius, float ignoreRadius = 0,
            int tryCount = 10, int maxHeight = 100)
        {
            // Reseeds Unity's global random state from the elapsed real time.
            var z = Time.realtimeSinceStartup;
            Random.InitState(z.GetHashCode());

            Vector3? point;
            var count = 0;
            var attempt = string.Empty;
            do
            {
                // count is checked before each attempt, so with the default tryCount of 10, eleven
                // raycasts run before centr is returned.
                if (count > tryCount)
                {
                    Debug.LogErrorFormat("Can't generate point around {0} for {1} attempts. Return centr.{2}",
                        centr.ToString(), tryCount,
                        attempt);
                    return centr;
                }

                // The offset is a unit-circle point scaled by a random value between ignoreRadius
                // and radius; the centre coordinates are rounded to integers, and the ray starts
                // maxHeight above the centre's y.
                var vec2 = Random.insideUnitCircle * Random.Range(ignoreRadius, radius);
                point = Get(vec2.x + Convert.ToInt32(centr.x), vec2.y + Convert.ToInt32(centr.z),
                    maxHeight + Convert.ToInt32(centr.y), layerMask);
                count++;
                attempt += "\n" + vec2;
            } while (point == null);

            return point.Value;
        }

        public static Vector3 RandomInCircle(string layer, Vector3 centr, float radius, float ignoreRadius = 0,
            int tryCount = 10, int maxHeight = 100)
        {
            var layerMask = LayerMask.GetMask(layer);
            return RandomInCircle(layerMask, centr, radius, ignoreRadius, tryCount, maxHeight);
        }
    }
}
