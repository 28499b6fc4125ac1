using Survival.PhotoMode.Camera;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapWindowView
{
	/// <summary>
	/// На тот случай, если окно будет сделано в отдельной сцене, для этого нужна ссылка
	/// </summary>
	public class MapWindowView : MonoBehaviour
	{
		[SerializeField] private Camera _myCamera;
		private CameraOnOffController _cameraOnOffController;
		
		

		private void Awake()
		{
			gameObject.SetActive(false);
			_cameraOnOffController = new CameraOnOffController(_myCamera);
		}

		public Camera GetCamera()
		{
			return _myCamera;
		}

		/// <summary>
		/// Toggles the window object and its camera together.
		/// </summary>
		public void Show(bool show)
		{
			gameObject.SetActive(show);
			_cameraOnOffController.Show(show);
		}
	}
}
