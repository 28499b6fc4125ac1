/*
 * Grid map that lays a path-search result over the base node grid. It remembers a start cell and a
 * path, both stored in map coordinates, and draws them into the text dump. Start and End are read
 * and written in real coordinates, converted with the base shift.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Ai.SearchPath {
    public class Map : MapBase {
        private List<Vector2Int> _path;
        private Vector2Int? _end;
        private Vector2Int? _start;

        public Map(Vector2Int shift, Vector2Int size) : base(shift, size) {
            Path = new List<Vector2Int>();
            _start = null;
        }

        public List<Vector2Int> Path {
            get { return _path; }
            set {
                _path = value;
                // Setting null or an empty list keeps the previous end cell.
                if (_path != null && _path.Count > 0) {
                    _end = _path.Last();
                }
            }
        }

        public Vector2Int? End {
            // _end is kept in map coordinates, so the shift is added back here; null passes
            // through unchanged.
            get { return _end == null ? _end : ToReal(_end.Value); }
        }

        public Vector2Int? Start {
            get { return _start == null ? _start : ToReal(_start.Value); }
            set {
                if (value == null) {
                    _start = null;
                    return;
                }

                _start = ToMap(value.Value);
            }
        }

        protected override string NodeToString(Vector2Int point) {
            sbyte node = Nodes[point.x, point.y];
            int index = Path.FindIndex(p => p == point);
            // The path's last cell prints its own node glyph followed by "+" with no space, so it
            // still takes two characters like other cells, and it wins over the start marker.
            if (index != -1 && _end != null && Path[index] == _end) {
                return GetNode(node) + GetNode(TARGET);
            }

            if (index != -1) {
                node = PATH;
            }

            if (_start != null && _start.Value == point) {
                node = START;
            }


            return NodeText(node);
        }
    }
}
