/*
 * Switches an island slot between a flat image and an island prefab loaded by path. Initial stores
 * the path, attaches IslandSprite to the image and shows the image. IslandOn loads, instantiates
 * under this transform and injects the prefab on first use, then reuses that instance. ImageOn
 * hides the instance and unloads the resource by path but keeps the instance for the next
 * IslandOn.
 */
using ResourceManager;
using Survival.Islands.Data;
using UnityEngine;
using Zenject;

namespace Survival.Islands.View {
	public class IslandView : MonoBehaviour {
		[Inject]
		private readonly DiContainer _diContainer;
		private IslandSprite _image;
		public GameObject Image;
		private IslandPoints _island;
		private string _islandPath;

		public IslandPoints Island => _island;

		public void Initial(string islandPath) {
			_islandPath = islandPath;
			_image = Image.gameObject.AddComponent<IslandSprite>();
			ImageOn();
		}
		
		public void SpriteOn(bool sprite) {
			if (sprite) {
				ImageOn();
			} else {
				IslandOn();
			}
		}

		public void ImageOn() {
			if (_image == null)
				return;

			_image.gameObject.SetActive(true);

			if (_island == null)
				return;
			
			_island.gameObject.SetActive(false);
			ResourceLoader.Unload(_islandPath);
		}
		
		public void IslandOn() {
			if (_island != null) {
				_island.gameObject.SetActive(true);
				if (_image != null)
					_image.gameObject.SetActive(false);
				return;
			}

			var islandPoints = ResourceLoader.Get<IslandPoints>(_islandPath);
			if (islandPoints == null) {
				Debug.LogErrorFormat("IslandOn| Can't load island from {0}", _islandPath);
				return;
			}

			_island = Instantiate(islandPoints, transform);
			// Injection runs on the new copy so its components get their dependencies from the
			// container before it is shown.
			_diContainer.InjectGameObject(_island.gameObject);
			_island.gameObject.SetActive(true);
			
			if (_image == null)
				return;
			
			_image.gameObject.SetActive(false);

		}
	}
}
