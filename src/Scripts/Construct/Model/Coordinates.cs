/*
 * Converts between world positions and an integer grid whose units are half the configured cell
 * sizes, offset by Width and Length so cells near the world origin get positive X and Y. The
 * parity of grid X and Y classifies a cell: both odd is a platform, and one odd is a wall slot.
 * Rotations cycle through fixed quaternion sets, and each RotateBuilding signal advances the
 * cycle. The constructor copies the sizes into static fields, so the static ToWorld works only
 * after an instance is built.
 */
using System;
using Construct.Replace.Signals;
using UnityEngine;

namespace Construct.Model
{
	public class Coordinates
	{
		/// <summary>
		/// Halves each cell size, so one grid unit is half a cell.
		/// </summary>
		private const float m = 0.5f;

		[Serializable]
		public class Settings
		{
			public int Width = 15;
			public int Length = 15;
			public float CellWidth = 1.0f;
			public float CellLength = 1.0f;
			public float CellHeight = 2.0f;
		}

		private readonly Settings _settings;
		/// <summary>
		/// Static and shared, so the values of the most recently built instance apply to ToWorld.
		/// </summary>
		private static float _cellHeigth;
		private static float _cellWidth;
		private static float _cellLength;
		private static float _length;
		private static float _width;

		/// <summary>
		/// Shared by all three rotation sets and increased by one on each RotateBuilding signal.
		/// </summary>
		private int _index;
		
		private readonly Quaternion[] _wallRotations1 = new []
		{
			Quaternion.identity,
			Quaternion.Euler(0, 180, 0)
		};

		private readonly Quaternion[] _wallRotations2 = new []
		{
			Quaternion.Euler(0, 90, 0),
			Quaternion.Euler(0, 270, 0)
		};
		
		private readonly Quaternion[] _rotations = new[]
		{
			Quaternion.identity,
			Quaternion.Euler(0, 90, 0), 
			Quaternion.Euler(0, 180, 0), 
			Quaternion.Euler(0, 270, 0)
		};

		public Coordinates(Settings settings, ReplaceSignals replaceSignals)
		{
			_settings = settings;
			replaceSignals.RotateBuilding.Listen(Rotate);

			_cellWidth = _settings.CellWidth * m;
			_cellHeigth = _settings.CellHeight * m;
			_cellLength = _settings.CellLength * m;
			_width = _settings.Width;
			_length = _settings.Length;
		}

		/// <summary>
		/// Rounds X and Z to the nearest half cell and floors Y; with CellHeight 2, y = 2.7 becomes
		/// floor(2.7 / 1) * 1 = 2.
		/// </summary>
		public Vector3 ToPosition(Vector3 location)
		{
			return new Vector3(
				Mathf.Round(location.x / (_settings.CellWidth * m)) * (_settings.CellWidth * m), 
				Mathf.Floor(location.y / (_settings.CellHeight * m)) * (_settings.CellHeight * m),
				Mathf.Round(location.z / (_settings.CellLength * m)) * (_settings.CellWidth * m));
		}

		/// <summary>
		/// Reverses the grid offset; with the default Width of 15, X = 15 maps to world x = 0.
		/// </summary>
		public static Vector3 ToWorld(SectionChild location)
		{
			var y = location.Z * _cellHeigth;
			var x = (location.X - _width) * _cellWidth;
			var z = (location.Y - _length) * _cellLength;
			return new Vector3(x, y, z);
		}

		/// <summary>
		/// Height and X are rounded, but world Z is floored into grid Y; with the defaults, (0.5,
		/// 2, -0.2) gives (16, 14, 2).
		/// </summary>
		public Location ToGrid(Vector3 position)
		{
			var z = (int)Mathf.Round(position.y / (_settings.CellHeight * m));
			var x = (int)Mathf.Round(position.x / (_settings.CellWidth * m)) + _settings.Width;
			var y = (int)Mathf.Floor(position.z / (_settings.CellLength * m)) + _settings.Length;
			return new Location(x, y, z);
		}

		/// <summary>
		/// Snaps to whole cells instead of half cells: X and Z round, Y floors.
		/// </summary>
		public Vector3 Floor(Vector3 position)
		{
			position.x = Mathf.Round(position.x / _settings.CellWidth) * _settings.CellWidth;
			position.y = Mathf.Floor(position.y / _settings.CellHeight) * _settings.CellHeight;
			position.z = Mathf.Round(position.z / _settings.CellLength) * _settings.CellLength;

			return position;
		}

		public Vector3 Ceil(Vector3 position)
		{
			return Floor(position) + new Vector3(0, _settings.CellHeight, 0);
		}

		/// <summary>
		/// Non-wall cells cycle through four 90-degree turns, walls with X even and Y odd alternate
		/// 0 and 180, and other walls alternate 90 and 270; at _index 3 that gives 270 for a
		/// non-wall cell and the second entry for walls.
		/// </summary>
		public Quaternion Orientation(Location position)
		{
			if (!IsWall(position))
			{
				return GetQuaternion(_rotations);
			}

			if (position.X % 2 == 0 && Mathf.Abs(position.Y % 2) == 1)
			{
				return GetQuaternion(_wallRotations1);
			}

			return GetQuaternion(_wallRotations2);
		}

		/// <summary>
		/// Abs makes negative odd coordinates count, since % returns -1 for them.
		/// </summary>
		public bool IsPlatform(Location position)
		{
			return Mathf.Abs(position.X % 2) == 1 && Mathf.Abs(position.Y % 2) == 1;
		}

		public bool IsWall(Location position)
		{
			return (position.X % 2 == 0 && Mathf.Abs(position.Y) % 2 == 1) || (Mathf.Abs(position.X) % 2 == 1 && position.Y % 2 == 0);
		}

		private int GetIndex(int length)
		{
			return _index % length;
		}

		private void Rotate()
		{
			_index++;
		}

		private Quaternion GetQuaternion(Quaternion[] array)
		{
			return array[GetIndex(array.Length)];
		}
	}
}
