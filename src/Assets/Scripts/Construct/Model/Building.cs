/*
 * Stores placed sections in a dictionary keyed by grid level (Z), so every lookup scans only the
 * list for one level. Sections enter through Add, and listeners registered with Listen are called
 * only by the Add overload with notify set to true. Position queries convert a world point to a
 * grid Location through the shared Coordinates, then match X, Y, Z and orientation. Remove and the
 * queries use the same Z key that Add used, so a section's Z must not change while it is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Things.Models;
using UnityEngine;

namespace Construct.Model
{
	public class Building
	{
		/// <summary>
		/// Level to sections on that level; a list is created on the first add and is never
		/// dropped, so a level can be left with an empty list.
		/// </summary>
		private readonly Dictionary<int, List<Section>> _sections = new Dictionary<int, List<Section>>();
		private readonly List<Action<Section>> _listeners = new List<Action<Section>>();
		private readonly Coordinates _coordinates;

		public Building(Coordinates coordinates)
		{
			_coordinates = coordinates;
		}

		/// <summary>
		/// Adds without notifying listeners; the same section added twice is stored twice.
		/// </summary>
		public void Add(Section section)
		{
			if (_sections.ContainsKey(section.Z))
			{
				_sections[section.Z].Add(section);
			}
			else
			{
				_sections.Add(section.Z, new List<Section>
				{
					section
				});
			}
		}

		/// <summary>
		/// Listeners run only after the section is stored, so a listener that queries the building
		/// already sees it.
		/// </summary>
		public Section Add(Section section, bool notify = false)
		{
			Add(section);
			if (notify)
			{
				Fire(section);
			}
			return section;
		}
		
		/// <summary>
		/// A delegate already registered is ignored, so one handler runs at most once per Fire.
		/// </summary>
		public void Listen(Action<Section> onAdd)
		{
			if (!_listeners.Contains(onAdd))
			{
				_listeners.Add(onAdd);
			}
		}

		public void Unlisten(Action<Section> onAdd)
		{
			if (_listeners.Contains(onAdd))
			{
				_listeners.Remove(onAdd);
			}
		}

		/// <summary>
		/// The listener list is enumerated directly, so a listener must not call Listen or Unlisten
		/// while it is being invoked.
		/// </summary>
		private void Fire(Section section)
		{
			foreach (var item in _listeners)
			{
				item.Invoke(section);
			}
		}

		/// <summary>
		/// Returns false for any cell below level 0, even when nothing is stored there; otherwise
		/// true only when no section at that cell has the given orientation.
		/// </summary>
		public bool IsEmpty(Vector3 position, Air orientation)
		{
			var local = _coordinates.ToGrid(position);
			var find = false;
			if (_sections.ContainsKey(local.Z))
			{
				find = _sections[local.Z].Any(s =>
					s.X == local.X
					&& s.Y == local.Y
					&& s.Z == local.Z
					&& s.Orientation == orientation);
			}
			return local.Z >= 0 && !find;
		}

		/// <summary>
		/// Looks two grid units away on X and on Y at the same level for a Ground section; for
		/// (4,4,0) it checks (6,4,0), (2,4,0), (4,6,0) and (4,2,0).
		/// </summary>
		public bool IsGroundConnected(Location local, Air orientation)
		{
			var connected = false;
			var nearestLocations = new []
			{
				new Location(local.X + 2, local.Y, local.Z),
				new Location(local.X - 2, local.Y, local.Z),
				new Location(local.X, local.Y + 2, local.Z),
				new Location(local.X, local.Y - 2, local.Z),
			};
			foreach (var pos in nearestLocations)
			{
				if (_sections.ContainsKey(pos.Z))
				{
					var find = _sections[pos.Z].FindAll(s =>
						s.X == pos.X
						&& s.Y == pos.Y
						&& s.Z == pos.Z);
					if (find.FindAll(z => z.Orientation == Air.Ground).Count > 0)
					{
						connected = true;
					}
				}
			}
			return connected;
		}

		/// <summary>
		/// True when no stored section matches the child's cell and orientation; when false,
		/// section holds the first match found.
		/// </summary>
		public bool IsEmpty(SectionChild child, out Section section)
		{
			var connected = false;
			section = null;
			if (_sections.ContainsKey(child.Z))
			{
				section = _sections[child.Z].Find(s =>
					s.X == child.X
					&& s.Y == child.Y
					&& s.Z == child.Z
					&& s.Orientation == child.Orientation);
			}

			if (section == null)
			{
				connected = true;
			}
			
			return connected;
		}

		public void DebugConstructions()
		{
			foreach (var collection in _sections)
			{
				foreach (var section in collection.Value)
				{
					Debug.Log(String.Format("x: {0} y: {1} z: {2} element: {3}", section.X, section.Y, section.Z, section.Element));
				}
			}
		}

		/// <summary>
		/// Collects matching sections from every level, in dictionary enumeration order.
		/// </summary>
		public Section[] GetSectionsByAir(Air air)
		{
			var sections = new List<Section>();
			foreach (var collection in _sections)
			{
				foreach (var section in collection.Value)
				{
					if (section.Orientation == air)
					{
						sections.Add(section);
					}
				}
			}

			return sections.ToArray();
		}

		/// <summary>
		/// A level that was never used is ignored; otherwise the first entry equal to the section
		/// is removed from its level's list.
		/// </summary>
		public void Remove(Section section)
		{
			if (_sections.ContainsKey(section.Z))
			{
				_sections[section.Z].Remove(section);
			}
		}
	}
}
