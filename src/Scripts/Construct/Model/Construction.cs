/*
 * Serializable definition of one buildable construction: its uid, allowed placement, section and
 * support types, kind, scale, upgrade levels and prefabs per level. GetSection turns a grid
 * location into a new Section oriented by Placement at the given angle.
 */
using System;
using Acme.Helpers;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Construct.Model
{
	[Serializable]
	public class Construction
	{
		[Serializable]
		public class Upgrade
		{
			public int Level;
			public Ingredient[] Ingredients;
			public string Icon;
		}

		public enum ConstructionKind
		{
			Structure,
			HighStructure
		}
		
		public string Uid;
		[EnumFlagsList]
		public Air Placement;
		public SectionType SectionType;
		
		public SectionType SupprotType;
		[SerializeField]
		private ConstructionKind _kind;
		public float Scale = 1;
		public Upgrade[] Upgrades;

		[SerializeField]
		private GameObject[] _prefabs;
		
		public ConstructionKind Kind => _kind;
		/// <summary>
		/// Equals the number of upgrade entries.
		/// </summary>
		public int MaxLevel => Upgrades.Length;
		public GameObject Prefab(int level)
		{
			// Levels past the end of the prefab array reuse the last prefab; with 2 prefabs, level
			// 5 returns index 1.
			return level < _prefabs.Length ? _prefabs[level] : _prefabs[_prefabs.Length - 1];
		}

		public Section GetSection(Location location, int angle = 0)
		{
			Section section;
			return section = new Section
			{
				X = location.X,
				Y = location.Y,
				Z = location.Z,
				Orientation = Placement,
				Angle = angle
			};
		}
	}
}
