/*
 * Integer grid cell with component-wise arithmetic operators, each of which returns a new Location
 * and leaves its operands unchanged. Division is integer division, truncating toward zero, so
 * (5,-3,0)/2 gives (2,-1,0), and a zero divisor component throws. With no Equals override, ==
 * compares references, not coordinates.
 */
using System;

namespace Construct.Model
{
	[Serializable]
	public class Location
	{
		public int X;
		public int Y;
		public int Z;
		
		public static Location operator +(Location a, Location b)
		{
			var z = new Location();
			z.X = a.X + b.X;
			z.Y = a.Y + b.Y;
			z.Z = a.Z + b.Z;
			return z;
		}

		public static Location operator -(Location a, Location b)
		{
			var z = new Location();
			z.X = a.X - b.X;
			z.Y = a.Y - b.Y;
			z.Z = a.Z - b.Z;
			return z;
		}

		public static Location operator *(Location a, Location b)
		{
			var z = new Location();
			z.X = a.X * b.X;
			z.Y = a.Y * b.Y;
			z.Z = a.Z * b.Z;
			return z;
		}

		/// <summary>
		/// Each component is divided by the matching component of b, so a zero in any component of
		/// b throws.
		/// </summary>
		public static Location operator /(Location a, Location b)
		{
			var z = new Location();
			z.X = a.X / b.X;
			z.Y = a.Y / b.Y;
			z.Z = a.Z / b.Z;
			return z;
		}

		public static Location operator *(Location a, int b)
		{
			var z = new Location();
			z.X = a.X * b;
			z.Y = a.Y * b;
			z.Z = a.Z * b;
			return z;
		}

		public static Location operator /(Location a, int b)
		{
			var z = new Location();
			z.X = a.X / b;
			z.Y = a.Y / b;
			z.Z = a.Z / b;
			return z;
		}
		
		public Location()
		{
		}

		public Location(int x, int y, int z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public override string ToString()
		{
			return string.Format("X: {0} Y: {1} Z:{2}", X, Y, Z);
		}
	}
}
