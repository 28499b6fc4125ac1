/*
 * Loads and unloads resource prefabs by a path made of the configured _folder, a slash and the
 * ResType name. Because of this, GetPrefab and Dispose for the same type use the same path.
 */
using System;
using UnityEngine;

namespace Survival.Islands.ResOnIsland.Model
{
		[CreateAssetMenu(menuName = "Islands/ResOnIslandPrefabs", fileName = "ResOnIslandPrefabs")]
		public class ResOnIslandPrefabs : ScriptableObject
		{
				[Serializable]
				private class ResOnIslandPrefab
				{
						public ResType Type;
						public GameObject Res;
				}
				
				[SerializeField]
				private string _folder;

				public GameObject GetPrefab(ResType type)
				{
						string path = GetPath(type);
						return ResourceManager.ResourceLoader.Get<GameObject>(path);
				}

				public void Dispose(string res)
				{
						string path = GetPath(res);
						ResourceManager.ResourceLoader.Unload(path);
				}

				public void DisposeAll()
				{
						// Unloads the path of every ResType name without checking whether it was
						// loaded.
						string[] names = Enum.GetNames(typeof(ResType));
						foreach (var type in names)
						{
								Dispose(type);
						}
				}

				private string GetPath(string file)
				{
						// For example, _folder X and file Y give X/Y.
						string path = $"{_folder}/{file}";
						return path;
				}

				private string GetPath(ResType res)
				{
						string file = res.ToString();
						return GetPath(file);
				}
		}
}
