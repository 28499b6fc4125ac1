/*
 * A serializable grid section describes one placed piece by its integer cell coordinates, element
 * id, level, angle and orientation flags. Each shape method (Ground, Wall, Center and the Support
 * variants) returns the neighbouring cells that the piece provides or needs, as SectionChild
 * values. Every child has a fixed orientation flag and a world position that Coordinates.ToWorld
 * computes from its cell. Horizontal offsets use steps of 1 for wall slots and 2 for full cells.
 * Vertical offsets are Z+2 for the layer above and Z-2 for the layer below. A child matches a
 * section by coordinates and orientation only.
 */
using System;
using UnityEngine;

namespace Construct.Model
{
    [Serializable]
    public class Section
    {
        public string Uid;
        public string Element;
        public int X;
        public int Y;
        public int Z;
        public Vector3 Position;
        public int Level;
        public int Angle;
        public Air Orientation;

        /// <summary>
        /// The four side directions are OR-ed into one value, so a wall child carries all four
        /// flags at once whatever way it faces.
        /// </summary>
        private const Air _wallAir = Air.North | Air.South | Air.East | Air.West;
        private const Air _centerAir = Air.Center;
        private const Air _groundAir = Air.Ground;

        /// <summary>
        /// The parameterless constructor still assigns a fresh Uid. A section created without
        /// arguments never has an empty id.
        /// </summary>
        public Section() => Uid = Guid.NewGuid().ToString();
        /// <summary>
        /// Level is not set here and stays 0. Angle keeps only the yaw.
        /// </summary>
        public Section(Location location, Air orientation, string element, Vector3 position, Quaternion rotation)
        {
            Uid = Guid.NewGuid().ToString();
            X = location.X;
            Y = location.Y;
            Z = location.Z;
            Orientation = orientation;
            Element = element;
            // eulerAngles.y lies in [0, 360). The int cast truncates it, so 90.0 gives 90, while
            // 89.99 gives 89 and lands in the side-axis branches of Wall and SupportWall.
            Angle = (int)rotation.eulerAngles.y;
            Position = position;
        }

        public void GenerateGuid() => Uid = Guid.NewGuid().ToString();
        /// <summary>
        /// Returns 5 children at the section's own height: the centre cell plus one wall slot at ±1
        /// on X and ±1 on Y.
        /// </summary>
        public SectionChild[] Ground()
        {
            var children = new[]
            {
                CenterChild(X, Y, Z),
                WallChild(X + 1, Y, Z),
                WallChild(X - 1, Y, Z),
                WallChild(X, Y + 1, Z),
                WallChild(X, Y - 1, Z)
            };

            return children;
        }

        /// <summary>
        /// Returns 2 ground children one layer up (Z+2), on the two sides of the wall. At angle 0
        /// or 180 they sit along X; at any other angle they sit along Y. For example, a wall at
        /// (4,6,0) with angle 90 yields (4,7,2) and (4,5,2).
        /// </summary>
        public SectionChild[] Wall()
        {
            SectionChild[] children = null;
            var upperZ = Z + 2;

            if (Angle == 0 || Angle == 180)
            {
                children = new[]
                {
                    GroundChild(X + 1, Y, upperZ),
                    GroundChild(X - 1, Y, upperZ)
                };
            }
            else
            {
                children = new[]
                {
                    GroundChild(X, Y + 1, upperZ),
                    GroundChild(X, Y - 1, upperZ)
                };
            }

            return children;
        }

        /// <summary>
        /// Fills a 5x5 block of ground cells one layer up, centred on X,Y, with stride 2. Each row
        /// starts at X-4. Four +2 steps bring x to X+4, and the -8 at the end of the row returns it
        /// to X-4. The block therefore spans X-4..X+4 and Y-4..Y+4.
        /// </summary>
        public SectionChild[] Center()
        {
            var children = new SectionChild[25];
            var x = X - 4;
            var y = Y - 4;
            var upperZ = Z + 2;
            var pos = 0;

            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    children[pos++] = GroundChild(x, y, upperZ);
                    // x is not advanced after the last column, so the fixed -8 exactly undoes the
                    // four steps.
                    if (j < 4)
                    {
                        x += 2;
                    }
                }
            
                y += 2;
                x -= 8;
            }
        
            return children;
        }

        /// <summary>
        /// Uses the same 5x5 stride-2 walk as Center, but with centre children one layer down. The
        /// final 4 slots (indices 25..28 of 29) hold the wall slots around X,Y at that lower layer.
        /// </summary>
        public SectionChild[] SupportGround()
        {
            const int supportPillarSize = 5;
            var totalCount = supportPillarSize * supportPillarSize + 4;
            var children = new SectionChild[totalCount];
            var lowerZ = Z - 2;
            var x = X - (supportPillarSize - 1);
            var y = Y - (supportPillarSize - 1);
            var pos = 0;

            for (int i = 0; i < supportPillarSize; i++)
            {
                for (int j = 0; j < supportPillarSize; j++)
                {
                    children[pos++] = CenterChild(x, y, lowerZ);
                    if (j < supportPillarSize - 1)
                    {
                        x += 2;
                    }
                }
            
                y += 2;
                // The hard-coded 8 equals (supportPillarSize - 1) * 2 only while the size is 5.
                x -= 8;
            }
        
            children[totalCount - 4] = WallChild(X + 1, Y, lowerZ);
            children[totalCount - 3] = WallChild(X - 1, Y, lowerZ);
            children[totalCount - 2] = WallChild(X, Y + 1, lowerZ);
            children[totalCount - 1] = WallChild(X, Y - 1, lowerZ);
        
            return children;
        }

        /// <summary>
        /// Returns 13 children one layer down. Slots 0..8 form a 3x3 block of centre cells (X±2,
        /// Y±2) and slots 9..12 are the four wall slots at ±1.
        /// </summary>
        public SectionChild[] SupportAir()
        {
            var children = new SectionChild[13];
            var lowerZ = Z - 2;
            children[0] = CenterChild(X, Y, lowerZ);
            children[1] = CenterChild(X + 2, Y, lowerZ);
            children[2] = CenterChild(X - 2, Y, lowerZ);
            children[3] = CenterChild(X, Y + 2, lowerZ);
            children[4] = CenterChild(X, Y - 2, lowerZ);
            children[5] = CenterChild(X + 2, Y + 2, lowerZ);
            children[6] = CenterChild(X - 2, Y + 2, lowerZ);
            children[7] = CenterChild(X - 2, Y - 2, lowerZ);
            children[8] = CenterChild(X + 2, Y - 2, lowerZ);
            children[9] = WallChild(X + 1, Y, lowerZ);
            children[10] = WallChild(X - 1, Y, lowerZ);
            children[11] = WallChild(X, Y + 1, lowerZ);
            children[12] = WallChild(X, Y - 1, lowerZ);

            return children;
        }

        /// <summary>
        /// Uses the same axis choice as Wall, but the two ground children stay at the section's own
        /// Z.
        /// </summary>
        public SectionChild[] SupportWall()
        {
            SectionChild[] children = null;
            if (Angle == 0 || Angle == 180)
            {
                children = new[]
                {
                    GroundChild(X + 1, Y, Z),
                    GroundChild(X - 1, Y, Z)
                };
            }
            else
            {
                children = new[]
                {
                    GroundChild(X, Y + 1, Z),
                    GroundChild(X, Y - 1, Z)
                };
            }

            return children;
        }

        /// <summary>
        /// Returns a single ground child at the section's own cell.
        /// </summary>
        public SectionChild[] SupportBarrle()
        {
            var children = new[]
            {
                GroundChild(X, Y, Z)
            };

            return children;
        }

        private SectionChild CenterChild(int x, int y, int z) => new SectionChild(x, y, z, _centerAir);
        private SectionChild WallChild(int x, int y, int z) => new SectionChild(x, y, z, _wallAir);
        private SectionChild GroundChild(int x, int y, int z) => new SectionChild(x, y, z, _groundAir);
    }

    /// <summary>
    /// A value type with integer cell coordinates, an orientation flag set and a world position
    /// derived from them.
    /// </summary>
    public struct SectionChild
    {
        public int X;
        public int Y;
        public int Z;
        public Air Orientation;
        public Vector3 Position;

        public SectionChild(int x, int y, int z, Air orientation)
        {
            X = x;
            Y = y;
            Z = z;
            Orientation = orientation;
            // The struct has to be fully assigned before 'this' can be passed to ToWorld. Setting
            // Position to default first satisfies that rule, and the next line overwrites it.
            Position = default;
            Position = Coordinates.ToWorld(this);
        }

        public SectionChild(Location location, Air orientation)
        {
            X = location.X;
            Y = location.Y;
            Z = location.Z;
            Orientation = orientation;
            Position = default;
            Position = Coordinates.ToWorld(this);
        }

        /// <summary>
        /// Despite the name, this returns equality, not an ordering. Uid, Element, Level and Angle
        /// of the section are ignored.
        /// </summary>
        public bool CompareTo(Section section)
        {
            return section.X == X && section.Y == Y && section.Z == Z && section.Orientation == Orientation;
        }
    }
}
