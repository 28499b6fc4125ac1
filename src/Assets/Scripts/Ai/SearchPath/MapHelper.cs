/*
 * Builds path-search grids from construction positions. It finds the bounding box of ground-level
 * constructions, fills the cells with priority values, and pads the grid with a one-cell border.
 * It can also grow a grid so a given real point falls inside, and test whether a real point lies
 * on a grid. Resizing always allocates a new Map and copies the old nodes at an offset, so callers
 * get a separate grid object.
 */
using System;
using System.Collections.Generic;
using Construct.Model;
using UnityEngine;

namespace Survival.Ai.SearchPath {
    public static class MapHelper {
        public static Map GenerateMap(List<ConstructionInstance> constructions, List<string>[] priopity) {
            Map map = (Map) GetEmptyMap(constructions);
            Vector2Int shift = map.Shift;
            foreach (ConstructionInstance construction in constructions) {
                if (construction == null) {
                    continue;
                }

                Section section = construction.Section;
                Vector3 position = section.Position;
                // Constructions raised above y = 0 are left off the grid; the same filter in
                // GetMapParameters keeps every remaining cell inside the bounds.
                if (position.y > 0) {
                    continue;
                }

                // Truncation toward zero matches ToVector2Int, so a position of (3.7, 0, -0.4)
                // lands in real cell (3, 0).
                int x = (int) position.x - shift.x;
                int y = (int) position.z - shift.y;
                sbyte value = map.Nodes[x, y];
                // A -1 cell is final; later constructions on the same cell are ignored.
                if (value == -1) {
                    continue;
                }

                sbyte priority = GetPriority(section.Element, priopity);
                // Constructions in no tier give -1, which overwrites the cell. Otherwise a higher
                // tier replaces a lower one: value 2 replaces 1, but 1 never replaces 2.
                if (priority == -1 || priority > value) {
                    map.Nodes[x, y] = priority;
                }
            }

            // Adds one cell on every side. A 3x1 box at shift (3,2) becomes 5x3 at shift (2,1),
            // and an empty construction list yields a 2x2 grid at shift (-1,-1).
            map = (Map) ResizeMap(map, Vector2Int.one * -1, Vector2Int.one);
            return map;
        }

        public static MapBase ResizeMapToPoint(MapBase map, Vector2Int point) {
            MapBase mapBase = map;
            Vector2Int shift = mapBase.Shift;
            // decrement is how far the point lies below the lower edge on each axis, clamped to
            // zero or less; increment is how far it lies past the upper edge. For shift (2,1),
            // size (5,3) and point (0,6), they are (-2,0) and (0,3), giving shift (0,1) and size
            // (7,6).
            Vector2Int decrement = point - shift;
            decrement = Vector2Int.Min(decrement, Vector2Int.zero);
            Vector2Int increment = point - (mapBase.Size + shift) + Vector2Int.one;
            increment = Vector2Int.Max(increment, Vector2Int.zero);

            mapBase = ResizeMap(mapBase, decrement, increment);

            return mapBase;
        }

        /// <summary>
        /// Returns the point in map coordinates when 0 &lt;= point &lt; size on both axes,
        /// otherwise null.
        /// </summary>
        public static Vector2Int? ItInMap(Map map, Vector2Int real) {
            Vector2Int mapPoint = map.ToMap(real);
            Vector2Int emptyPoint = Vector2Int.Min(Vector2Int.zero, mapPoint);
            if (emptyPoint != Vector2Int.zero) {
                return null;
            }

            Vector2Int edge = map.Size - Vector2Int.one;
            Vector2Int edgePoint = Vector2Int.Max(edge, mapPoint);
            if (edgePoint != edge) {
                return null;
            }

            return mapPoint;
        }


        private static MapBase ResizeMap(MapBase map, Vector2Int decrement, Vector2Int increment) {
            Vector2Int newShift = map.Shift + decrement;
            Vector2Int newSize = map.Size + (increment - decrement);
            var newMap = new Map(newShift, newSize);
            // Both callers pass a decrement that is never positive, so the negated offset moves
            // the old cells up and right into the enlarged grid.
            newMap.Nodes = CopyArray(map.Nodes, newMap.Nodes, decrement * -1);
            return newMap;
        }

        private static sbyte[,] CopyArray(sbyte[,] source, sbyte[,] destination, Vector2Int start) {
            sbyte[,] newMap = destination;

            for (int x = 0; x < source.GetLength(0); x++) {
                for (int y = 0; y < source.GetLength(1); y++) {
                    newMap[x + start.x, y + start.y] = source[x, y];
                }
            }

            return newMap;
        }

        private static MapBase GetEmptyMap(List<ConstructionInstance> constructions) {
            Vector2Int[] mapParameters = GetMapParameters(constructions);
            if (mapParameters == null || mapParameters.Length != 2) {
                return new Map(Vector2Int.zero, Vector2Int.zero);
            }

            var shift = mapParameters[0];
            var size = mapParameters[1];
            return new Map(shift, size);
        }

        private static Vector2Int[] GetMapParameters(List<ConstructionInstance> constructions) {
            Vector2Int? min = null;
            Vector2Int? max = null;
            foreach (ConstructionInstance construction in constructions) {
                if (construction == null) {
                    continue;
                }

                if (construction.Section.Position.y > 0) {
                    continue;
                }

                Vector2Int vector2 = ToVector2Int(construction);
                if (min == null) {
                    min = vector2;
                    max = min;
                    continue;
                }

                min = Vector2Int.Min(min.Value, vector2);
                max = Vector2Int.Max(max.Value, vector2);
            }

            if (max == null || min == null) {
                return null;
            }

            // Size counts both ends, so a single construction gives a 1x1 grid.
            Vector2Int? size = max - min;
            size += Vector2Int.one;
            return new Vector2Int[] {min.Value, size.Value};
        }

        private static sbyte GetPriority(string uid, List<string>[] priopity) {
            // Tier i gives value i + 1, so the first matching tier wins and 0 stays free for empty
            // cells.
            for (byte i = 0; i < priopity.Length; i++) {
                if (priopity[i].Find(p => p.Equals(uid)) != null) {
                    return (sbyte) (i + 1);
                }
            }

            return -1;
        }

        public static Vector2Int ToVector2Int(Vector3 vector3) {
            return new Vector2Int((int) vector3.x, (int) vector3.z);
        }

        private static Vector2Int ToVector2Int(ConstructionInstance construction) {
            Vector3 position = construction.Section.Position;
            return ToVector2Int(position);
        }
    }
}
