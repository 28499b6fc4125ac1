/*
 * Rectangular grid of signed byte nodes anchored at a shift, which is the real coordinate of cell
 * (0,0). It converts between real and map coordinates and can dump itself as text for debugging.
 * Node value 0 prints "_", -1 prints "x", and the three marker constants print letters; derived
 * classes override NodeToString to decorate cells.
 */
using System;
using UnityEngine;

namespace Survival.Ai.SearchPath {
    public class MapBase {
        protected const int START = 9;
        protected const int PATH = 6;
        protected const int TARGET = 8;

        public MapBase(Vector2Int shift, Vector2Int size) {
            Shift = shift;
            // The first index is x and the second is the real z axis, called y here. Size is read
            // back from these lengths, so replacing Nodes also changes Size.
            Nodes = new sbyte[size.x, size.y];
        }

        public Vector2Int Shift { get; private set; }
        public sbyte[,] Nodes { get; set; }

        public Vector2Int Size {
            get {
                Vector2Int size = new Vector2Int(Nodes.GetLength(0), Nodes.GetLength(1));
                return size;
            }
        }

        public Vector2Int ToMap(Vector2Int vector) {
            return vector - Shift;
        }

        public Vector2Int ToReal(Vector2Int vector) {
            return vector + Shift;
        }

        public override string ToString() {
            return ToString(NodeToString);
        }

        private string ToString(Func<Vector2Int, string> nodeText) {
            string str = string.Empty;
            // Rows run from the highest y to the lowest, so the dump reads like a top-down view,
            // and each row is labelled with the absolute real coordinate. For shift (-2,0) and
            // four columns, the x labels read "2 1 0 1".
            for (int y = Nodes.GetLength(1) - 1; y >= 0; y--) {
                str += Math.Abs(Shift.y + y) + " ";
                for (int x = 0; x < Nodes.GetLength(0); x++) {
                    Vector2Int point = new Vector2Int(x, y);
                    str += nodeText(point);
                }

                str += "\n";
            }

            str += "_ ";

            for (int x = 0; x < Nodes.GetLength(0); x++) {
                str += Math.Abs(Shift.x + x) + " ";
            }

            str = $"shift {Shift} \n{str}";
            return str;
        }

        protected virtual string NodeToString(Vector2Int point) {
            sbyte node = Nodes[point.x, point.y];
            return NodeText(node);
        }

        protected static string NodeText(int node) {
            return GetNode(node) + " ";
        }
        
        protected static string GetNode(int node) {
            if (node == 0) {
                return "_";
            }

            if (node == -1) {
                return "x";
            }

            if (node == START) {
                return "A";
            }

            if (node == PATH) {
                return "-";
            }
            if (node == TARGET) {
                return "+";
            }

            // Any other value, such as priority 1 or 2 written by MapHelper, prints as its number.
            return node.ToString();
        }
    }
}
