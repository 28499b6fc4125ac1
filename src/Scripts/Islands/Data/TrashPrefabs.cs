/*
 * Resolves island trash and grass prefab names into resource paths and loads or unloads them
 * through ResourceLoader. Every path has the form root folder, group folder, element name. Trash
 * is looked up by uid and falls back to the group's first element, grass is picked at random, and
 * DisposeAll unloads every element of both groups.
 */
using System;
using System.Linq;
using Acme;
using DG.Tweening;
using ModestTree;
using ResourceManager;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Islands.Data
{
	[CreateAssetMenu(menuName = "Settings/IslandTrash", fileName = "IslandTrash")]
	public class TrashPrefabs : ScriptableObject
	{
		[SerializeField] private string _folder;

		[Space(20)]
		[SerializeField] private Group _trash;

		[Space(20)]
		[SerializeField] private Group _grass;

		[Serializable]
		class UITrash
		{
			public string Uid;
			public GameObject Prefab;
		}

		[Serializable]
		class Group
		{
			public string Folder;
			public string[] Elements;
		}

		/// <summary>
		/// An unknown uid falls back to the group's first element and logs an error. Any exception
		/// during the lookup also logs and falls back to that same first element.
		/// </summary>
		public GameObject Get(string uid)
		{
			string trash;

			try
			{
				trash = _trash.Elements.FirstOrDefault(t => t == uid);
				if (trash.IsEmpty())
				{
					trash = _trash.Elements.First();
					Debug.LogErrorFormat("[{0}] can't find trash with uid = '{1}'", GetType(), uid);
				}
			}
			catch (Exception e)
			{
				D.Plain("Добавьте префаб элемента острова " + uid + " в файл Settings/IslandTrash").Log();
				Debug.LogError(e.Message);
				trash = _trash.Elements.First();
			}

			string path = GetPath(_trash.Folder, trash);
			return ResourceLoader.Get<GameObject>(path);
		}

		public GameObject GetRandomGrass()
		{
			// The upper bound of Random.Range is exclusive for ints, so with 4 elements the index
			// is 0 to 3.
			int index = UnityEngine.Random.Range(0, _grass.Elements.Length);
			string grass = _grass.Elements[index];
			string path = GetPath(_grass.Folder, grass);
			return ResourceLoader.Get<GameObject>(path);
		}

		public void DisposeAll()
		{
			Dispose(_grass);
			Dispose(_trash);
		}

		/// <summary>
		/// Unloads each element's path, built the same way that Get and GetRandomGrass build the
		/// paths they load.
		/// </summary>
		private void Dispose(Group group)
		{
			foreach (string trash in group.Elements)
			{
				string path = GetPath(group.Folder, trash);
				ResourceLoader.Unload(path);
			}
		}

		/// <summary>
		/// For example, root "Islands", folder "Trash" and file "box" give "Islands/Trash/box".
		/// </summary>
		private string GetPath(string folder, string file) =>
			$"{_folder}/{folder}/{file}";
	}
}
