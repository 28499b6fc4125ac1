/*
 * Plans a route from a start point to the buildings. It builds a construction grid plus an
 * enlarged copy that also covers the start, and searches that copy. It then maps the found path
 * back onto the construction grid and picks the construction at the path's end as Goal.
 * GetRealPath turns the stored cells into world positions on the y = 0 plane, and Goal stays null
 * when no path is found.
 */
using System.Collections.Generic;
using System.Linq;
using Construct.Model;
using Survival.Ai.SearchPath.Algorithm;
using UnityEngine;

namespace Survival.Ai.SearchPath {
    public class MapShark {
        private readonly List<string>[] _priority;
        private Map _mapBuilding;
        private Map _mapShark;

        public MapShark(List<ConstructionInstance> constructions, Vector3 start) {
            // On the grid, tier 0 cells get value 1 and tier 1 cells get value 2; constructions in
            // neither tier become -1.
            _priority = new List<string>[] {
                new List<string>() {"ThatchFoundation"},
                new List<string>() {
                    "Flagpole",
                    "Torchlight",
                    "WoodenBarricade",
                    "LightingRod-2",
                    "Noiser",
                    "WoodenFence",
                    "ChristmasFence1",
                    "ChristmasFence2"
                }
            };

            _mapBuilding = MapHelper.GenerateMap(constructions, _priority);
            var position = MapHelper.ToVector2Int(start);
            _mapShark = (Map) MapHelper.ResizeMapToPoint(_mapBuilding, position);
            // Without a path the constructor stops here, so CutPath and Goal are skipped.
            if (!FindPath(position)) {
                return;
            }

            CutPath();
            // Matches each construction's truncated x and z against the path end in real
            // coordinates.
            Goal = constructions.Find(c => IsGoal(c)).gameObject;
        }

        public GameObject Goal { get; set; }

        public List<Vector3> GetRealPath() {
            List<Vector3> realPath = new List<Vector3>();
            var previousVectorMap = Vector3.zero;
            var previousReal = Vector2Int.zero;
            var first = true;
            // Every point after the first is moved to the midpoint between its cell and the
            // previous cell. Cells (3,2),(4,2),(5,2) become (3,0,2),(3.5,0,2),(4.5,0,2).
            foreach (Vector2Int startVectorMap in _mapBuilding.Path) {
                var vectorReal = _mapBuilding.ToReal(startVectorMap);
                var startVectorWorld = ToVector3(vectorReal);
                if (first) {
                    first = false;
                } else {
                    previousVectorMap = ToVector3(previousReal);
                    startVectorWorld = (startVectorWorld - previousVectorMap) / 2 + previousVectorMap;
                }

                realPath.Add(startVectorWorld);
                previousReal = vectorReal;
            }

            bool roundOff = _mapBuilding.Path.Count >= 2;
            if (!roundOff) {
                return realPath;
            }

            Vector2Int penult = _mapBuilding.Path[_mapBuilding.Path.Count - 2];
            // After the loop, previousVectorMap holds the penultimate cell's world position, the
            // same position passed as the third argument.
            return RoundOfPath(ref realPath, previousVectorMap, ToVector3(_mapBuilding.ToReal(penult)));
        }

        private Vector3 ToVector3(Vector2Int vector) {
            return new Vector3(vector.x, 0, vector.y);
        }

        private List<Vector3> RoundOfPath(ref List<Vector3> path, Vector3 target, Vector3 penult) {
            if (path.Count < 2) {
                return path;
            }

            Vector3 last = path.Last();
            // Pulls the second-to-last point 0.75 of the way toward the penultimate cell, then
            // back by half the gap from it to the last point. In the trace above, (3.5,0,2) gains
            // 0.375 and loses 0.25, ending at (3.625,0,2).
            Vector3 dir = (penult - path[path.Count - 2]) * 0.75f;
            path[path.Count - 2] += dir + (target - last) / 2;

            return path;
        }

        private bool FindPath(Vector2Int start) {
            int bypass = 0;
            _mapShark.Start = start;
            var startMap = _mapShark.ToMap(start);
            // bypass starts at 1 and rises until a path is found or it reaches the number of
            // priority tiers, so with two tiers at most two searches run.
            do {
                bypass++;
                _mapShark.Path = Deikstra.FindClosest(_mapShark.Nodes, startMap, bypass);
            } while (_mapShark.Path == null && _priority.Length > bypass);

            return _mapShark.Path != null;
        }


        private void CutPath() {
            bool first = false;
            var path = new List<Vector2Int>();
            foreach (Vector2Int pathVector in _mapShark.Path) {
                var realVector = _mapShark.ToReal(pathVector);
                Vector2Int? correct = null;
                // Leading points outside the construction grid are dropped. Once one point lands
                // inside, every later point is kept in construction-grid coordinates, even if it
                // leaves the grid.
                if (first == false) {
                    correct = MapHelper.ItInMap(_mapBuilding, realVector);
                    first = correct != null;
                    if (!first) {
                        continue;
                    }
                }
                if (correct == null) {
                    correct = _mapBuilding.ToMap(realVector);
                }

                path.Add(correct.Value);
            }

            _mapBuilding.Path = path;
        }


        private bool IsGoal(ConstructionInstance c) {
            return MapHelper.ToVector2Int(c.Section.Position) == _mapBuilding.End;
        }
    }
}
