/*
 * Each call runs one search and keeps no state between calls. FindClosest fills the cost and
 * previous grids and draws cells from a sorted open set in order of cost; on reaching a target it
 * hands previous to BuildPath, which walks back to start and reverses the cells.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Ai.SearchPath.Algorithm
{
    // Dijkstra's search on the raft map (MapHelper): 0 is open water, -1 a construction that blocks, 1..n a target
    // construction of that priority. Finds the shortest way, straight steps 10 and diagonal steps 14, from start to
    // the nearest target whose priority is at most bypass; higher priorities block like other constructions.
    public static class Deikstra
    {
        private const int Straight = 10;
        private const int Diagonal = 14;

        /// <summary>
        /// The first four steps are straight and the last four diagonal; Diagonal 14 is close to 10
        /// times the square root of two, so reaching (1,1) costs 14 rather than 20 by two straight
        /// steps.
        /// </summary>
        private static readonly Vector2Int[] Steps =
        {
            new Vector2Int(1, 0), new Vector2Int(-1, 0), new Vector2Int(0, 1), new Vector2Int(0, -1),
            new Vector2Int(1, 1), new Vector2Int(1, -1), new Vector2Int(-1, 1), new Vector2Int(-1, -1)
        };

        // The cells from start to the target, both included, or null when no target can be reached.
        public static List<Vector2Int> FindClosest(sbyte[,] nodes, Vector2Int start, int bypass)
        {
            var width = nodes.GetLength(0);
            var height = nodes.GetLength(1);
            if (!Inside(start.x, start.y, width, height))
            {
                return null;
            }

            var cost = new int[width, height];
            var previous = new Vector2Int[width, height];
            for (var x = 0; x < width; x++)
            {
                for (var y = 0; y < height; y++)
                {
                    cost[x, y] = int.MaxValue;
                }
            }

            // SortedSet has no decrease-key, so entries are ordered by cost, then x, then y, and a
            // cheaper route removes the old tuple before adding the new one; equal costs pop in
            // order of x, then y.
            var open = new SortedSet<(int cost, int x, int y)>();
            cost[start.x, start.y] = 0;
            open.Add((0, start.x, start.y));

            while (open.Count > 0)
            {
                var current = open.Min;
                open.Remove(current);
                var cell = new Vector2Int(current.x, current.y);
                var node = nodes[cell.x, cell.y];

                // A start cell that is itself a target returns a path of just that cell.
                if (IsTarget(node, bypass))
                {
                    return BuildPath(previous, start, cell);
                }

                // Only cells of value 0 are expanded, apart from the start, which may sit on a
                // construction; target cells are entered but never expanded, since they return
                // when popped.
                if (node != 0 && cell != start)
                {
                    continue;
                }

                foreach (var step in Steps)
                {
                    var next = cell + step;
                    if (!Inside(next.x, next.y, width, height) || !CanEnter(nodes[next.x, next.y], bypass))
                    {
                        continue;
                    }

                    var diagonal = step.x != 0 && step.y != 0;
                    // A diagonal step may not cut the corner of a blocking construction: a step
                    // from (2,2) by (1,1) is refused if (3,2) or (2,3) holds -1, while target
                    // constructions do not block corners.
                    if (diagonal && (nodes[cell.x + step.x, cell.y] == -1 || nodes[cell.x, cell.y + step.y] == -1))
                    {
                        continue;
                    }

                    var nextCost = current.cost + (diagonal ? Diagonal : Straight);
                    // On equal cost the first route is kept, so a later tie does not overwrite
                    // previous.
                    if (nextCost >= cost[next.x, next.y])
                    {
                        continue;
                    }

                    if (cost[next.x, next.y] != int.MaxValue)
                    {
                        open.Remove((cost[next.x, next.y], next.x, next.y));
                    }

                    cost[next.x, next.y] = nextCost;
                    previous[next.x, next.y] = cell;
                    open.Add((nextCost, next.x, next.y));
                }
            }

            return null;
        }

        private static bool IsTarget(sbyte node, int bypass)
        {
            return node > 0 && node <= bypass;
        }

        private static bool CanEnter(sbyte node, int bypass)
        {
            return node == 0 || IsTarget(node, bypass);
        }

        private static bool Inside(int x, int y, int width, int height)
        {
            return x >= 0 && y >= 0 && x < width && y < height;
        }

        private static List<Vector2Int> BuildPath(Vector2Int[,] previous, Vector2Int start, Vector2Int end)
        {
            var path = new List<Vector2Int> { end };
            var cell = end;
            while (cell != start)
            {
                cell = previous[cell.x, cell.y];
                path.Add(cell);
            }

            path.Reverse();
            return path;
        }
    }
}
