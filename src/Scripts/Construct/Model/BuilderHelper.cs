/*
 * Reacts to a FindConstructionPlace signal by choosing the nearest free, supported grid cell
 * around the player for the requested construction, then locks input and turns the player toward
 * it. GetChilds sorts the player's cell into joint, centre or mixed by the parity of grid X and Y,
 * and builds a fixed pattern of nearby cells for the section type. Candidates are filtered through
 * Building.IsEmpty and Builder.HasSupport and ordered by squared distance from the player. Both
 * signal subscriptions are made in the constructor and removed when UnloadLevel fires.
 */
using System;
using System.Linq;
using Construct.Controllers;
using LoadLevelManager.Signals;
using Survival.Signals;
using Survival.Views;
using Things.Models;
using UnityEngine;
using Zenject;
using Movement = Survival.Views.Movement;

namespace Construct.Model
{
	public class BuilderHelper
	{
		private readonly Coordinates _coordinates;
		private readonly Building _building;
		private readonly Builder _builder;
		private readonly Movement _playerController;
		private readonly Constructions _constructions;
		private readonly PlayerLookAt _playerLookAt;
		private readonly LockInput _lockInput;
		private readonly FindConstructionPlace _findConstructionPlace;
		private readonly UnloadLevel _unloadLevel;

		public BuilderHelper(Coordinates coordinates, Building building, Builder builder, Movement playerController, Constructions constructions, 
			PlayerLookAt playerLookAt, FindConstructionPlace findConstructionPlace, UnloadLevel unloadLevel, LockInput lockInput)
		{
			_coordinates = coordinates;
			_building = building;
			_builder = builder;
			_playerController = playerController;
			_constructions = constructions;
			_playerLookAt = playerLookAt;
			_findConstructionPlace = findConstructionPlace;
			_unloadLevel = unloadLevel;
			_lockInput = lockInput;

			_findConstructionPlace.Listen(TryFindBuildPlace);
			_unloadLevel.Listen(Dispose);
		}

		/// <summary>
		/// Runs on level unload and drops both subscriptions, so this helper stops reacting to
		/// construction searches once its level is gone.
		/// </summary>
		private void Dispose()
		{
			_findConstructionPlace.Unlisten(TryFindBuildPlace);
			_unloadLevel.Unlisten(Dispose);
		}

		/// <summary>
		/// An unknown uid does nothing; when no valid cell is found, input stays unlocked and the
		/// view does not turn.
		/// </summary>
		private void TryFindBuildPlace(string uid)
		{
			var construction = _constructions.Find(uid);
			if (construction == null)
			{
				return;
			}

			if (TryBuild(construction.Placement, construction.SectionType, out var look))
			{
				D.Plain($"***TryBuild = {true}***").Blue.Log();
				// The same duration is passed to both signals, so input stays locked for as long
				// as the look-at turn takes.
				var duration = 0.6f;
				_lockInput.Fire(duration);
				_playerLookAt.Fire(look, duration);
			}
		}

		private bool TryBuild(Air placement, SectionType type, out Vector3 look)
		{
			look = default;
			// The sample point is half a world unit below the player; it is snapped to the
			// half-cell grid before conversion to a grid Location.
			var position = _coordinates.ToPosition(_playerController.Position + _down);
			var location = _coordinates.ToGrid(position);
			var childs = GetChilds(location, type);
			// Emptiness is checked with the child's own orientation, while support is checked with
			// a test section oriented by placement at angle 90; a level-0 cell with Ground
			// placement needs no support.
			var sortedChilds = childs.Where(child => _building.IsEmpty(child.Position, child.Orientation)
				&& ((child.Z == 0 && placement == Air.Ground) || _builder.HasSupport(new Section
					{
						X = child.X, 
						Y = child.Y, 
						Z = child.Z, 
						Orientation = placement, 
						Angle = 90
					}, type)))
				.OrderBy(child =>
				{
					var distanceVector = child.Position - _playerController.Position;
					var distance = distanceVector.sqrMagnitude;
					return distance;
				});
			if (sortedChilds.Count() <= 0)
			{
				return false;
			}

			look = sortedChilds.First().Position;
			return true;
		}

		/// <summary>
		/// True when at least one wall slot around look is occupied; a joint cell has 4 slots, so 3
		/// empty ones give 3 &lt; 4 and true.
		/// </summary>
		public bool HasWall(Vector3 look)
		{
			var position = _coordinates.ToPosition(look);
			var location = _coordinates.ToGrid(position);
			var childs = GetChilds(location, SectionType.Wall);
			var sectionChilds = childs.Where(child => _building.IsEmpty(child.Position, child.Orientation));
			var count = sectionChilds.Count();
			return count < childs.Length;
		}

		/// <summary>
		/// Both coordinates even gives a joint, both equal to 1 modulo 2 gives a centre, and any
		/// other mix gives the mixed case; a negative odd coordinate yields -1 here and so takes
		/// the mixed branch.
		/// </summary>
		private SectionChild[] GetChilds(Location location, SectionType section)
		{
			var pm2 = location.X % 2;
			var qm2 = location.Y % 2;
			if (pm2 == 0 && qm2 == 0)
			{
				return GetJointChilds(location, section);
			}

			if (pm2 == 1 && qm2 == 1)
			{
				return GetCenterChilds(location, section);
			}
			
			return GetJointCenterChilds(location, section);
		}

		/// <summary>
		/// Ground, InWater and InWaterConnected all produce Ground-oriented children; any section
		/// type not listed throws.
		/// </summary>
		private SectionChild[] GetCenterChilds(Location location, SectionType supportType)
		{
			switch (supportType)
			{
				case SectionType.Ground:
					return GetCenterCenter(location, Air.Ground);
				case SectionType.Wall:
					return GetCenterWall(location);
				case SectionType.Center:
					return GetCenterCenter(location, Air.Center);
				case SectionType.InWater:
					return GetCenterCenter(location, Air.Ground);
				case SectionType.InWaterConnected:
					return GetCenterCenter(location, Air.Ground);
				default:
					throw new ArgumentOutOfRangeException(nameof(supportType), supportType, null);
			}
		}

		/// <summary>
		/// Builds a 5 by 5 pattern in two-unit steps around the cell and skips the cell itself,
		/// giving 24 children; from (5,5,0) it covers X and Y from 1 to 9 in steps of 2.
		/// </summary>
		private SectionChild[] GetCenterCenter(Location location, Air placement)
		{
			int width = 2;
			int height = width * 2 + 1;
			int length = width * 2 + 1;
			int totalCount = (height * length) - 1;
			var childs = new SectionChild[totalCount];
			int index = 0;
			for (var i = 0; i < height; i++)
			{
				for (var j = 0; j < length; j++)
				{
					if (i == width && j == width)
					{
						continue;
					}

					childs[index++] = new SectionChild(location + (_upStep * (i - width)) + (_rightStep * (j - width)), placement);
				}
			}

			return childs;
		}

		/// <summary>
		/// Eight wall slots, each one unit off on one axis and two on the other; from (5,5) these
		/// include (6,7), (4,3), (7,6) and (3,4).
		/// </summary>
		private SectionChild[] GetCenterWall(Location location)
		{
			return new []
			{
				new SectionChild(location + _upStep + _rightHalfStep, Air.Wall),
				new SectionChild(location - _upStep + _rightHalfStep, Air.Wall),
				new SectionChild(location + _upStep - _rightHalfStep, Air.Wall),
				new SectionChild(location - _upStep - _rightHalfStep, Air.Wall),

				new SectionChild(location + _upHalfStep + _rightStep, Air.Wall),
				new SectionChild(location + _upHalfStep - _rightStep, Air.Wall),
				new SectionChild(location - _upHalfStep + _rightStep, Air.Wall),
				new SectionChild(location - _upHalfStep - _rightStep, Air.Wall)
			};
		}

		/// <summary>
		/// Same type-to-orientation mapping as GetCenterChilds, applied to joint cells.
		/// </summary>
		private SectionChild[] GetJointChilds(Location location, SectionType supportType)
		{
			switch (supportType)
			{
				case SectionType.Ground:
					return GetJointCenter(location, Air.Ground);
				case SectionType.Wall:
					return GetJointWall(location);
				case SectionType.Center:
					return GetJointCenter(location, Air.Center);
				case SectionType.InWater:
					return GetJointCenter(location, Air.Ground);
				case SectionType.InWaterConnected:
					return GetJointCenter(location, Air.Ground);
				default:
					throw new ArgumentOutOfRangeException(nameof(supportType), supportType, null);
			}
		}

		/// <summary>
		/// Places 36 children at odd offsets from -5 to 5 on both axes, so from joint (4,4) X and Y
		/// run from -1 to 9 in steps of 2.
		/// </summary>
		private SectionChild[] GetJointCenter(Location location, Air placement)
		{
			int width = 3;
			int height = width * 2;
			int length = width * 2;
			int totalCount = height * length;
			var childs = new SectionChild[totalCount];
			int index = 0;
			for (var i = 0; i < height; i++)
			{
				for (var j = 0; j < length; j++)
				{
					childs[index++] = new SectionChild(location + _upHalfStep * (-height + 1 + 2 * i) + _rightHalfStep * (-length + 1 + 2 * j), placement);
				}
			}

			return childs;
		}

		/// <summary>
		/// Four wall slots three units away along each axis; from (4,4) they are (4,7), (4,1),
		/// (7,4) and (1,4).
		/// </summary>
		private SectionChild[] GetJointWall(Location location)
		{
			return new []
			{
				new SectionChild(location + _upStepHalf, Air.Wall),
				new SectionChild(location - _upStepHalf, Air.Wall),
				new SectionChild(location + _rightStepHalf, Air.Wall),
				new SectionChild(location - _rightStepHalf, Air.Wall),
			};
		}
		
		private SectionChild[] GetJointCenterChilds(Location location, SectionType supportType)
		{
			switch (supportType)
			{
				case SectionType.Ground:
					return GetCenterJointCenter(location, Air.Ground);
				case SectionType.Wall:
					return GetCenterJointWall(location);
				case SectionType.Center:
					return GetCenterJointCenter(location, Air.Center);
				case SectionType.InWater:
					return GetCenterJointCenter(location, Air.Ground);
				case SectionType.InWaterConnected:
					return GetCenterJointCenter(location, Air.Ground);
				default:
					throw new ArgumentOutOfRangeException(nameof(supportType), supportType, null);
			}
		}

		/// <summary>
		/// The axes are swapped by the parity of X, so the two-unit steps always run along the odd
		/// coordinate and the odd offsets along the even one. From (4,5), X takes 1, 3, 5, 7 and Y
		/// takes 1 to 9 in steps of 2, giving 20 children.
		/// </summary>
		private SectionChild[] GetCenterJointCenter(Location location, Air placement)
		{
			Location up;
			Location right;
			if (location.X % 2 == 0)
			{
				up = _upStep;
				right = _rightHalfStep;
			}
			else
			{
				up = _rightStep;
				right = _upHalfStep;
			}
			int width = 2;
			int height = width * 2;
			int length = width * 2 + 1;
			int totalCount = height * length;
			var childs = new SectionChild[totalCount];
			int index = 0;
			for (var i = 0; i < height; i++)
			{
				for (var j = 0; j < length; j++)
				{
					childs[index++] = new SectionChild(location + up * (-width + j) + right * (-length + 2 + 2 * i), placement);
				}
			}

			return childs;
		}

		/// <summary>
		/// Four wall slots two units away along each axis; from (4,5) they are (4,7), (4,3), (6,5)
		/// and (2,5).
		/// </summary>
		private SectionChild[] GetCenterJointWall(Location location)
		{
			return new []
			{
				new SectionChild(location + _upStep, Air.Wall),
				new SectionChild(location - _upStep, Air.Wall),
				new SectionChild(location + _rightStep, Air.Wall),
				new SectionChild(location - _rightStep, Air.Wall),
			};
		}

		/// <summary>
		/// A half step is one grid unit, a step is two, and the StepHalf offsets are three; _down
		/// lowers the player sample point by half a world unit.
		/// </summary>
		private static readonly Vector3 _down = new Vector3(0f, -0.5f, 0f);
		private static readonly Location _upHalfStep = new Location(0, 1, 0);
		private static readonly Location _rightHalfStep = new Location(1, 0, 0);
		private static readonly Location _upStep = new Location(0, 2, 0);
		private static readonly Location _rightStep = new Location(2, 0, 0);
		private static readonly Location _upStepHalf = new Location(0, 3, 0);
		private static readonly Location _rightStepHalf = new Location(3, 0, 0);
	}
}
