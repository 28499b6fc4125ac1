using Survival.GlobalMap.MapView.MapWindowView;
using UnityEngine;
using Zenject;

namespace Survival.GlobalMap.MapView.MapWindowInterface
{
	public class UIMapMover : MonoBehaviour
	{
		public UIMapMover()
		{
		}

		#region Должно быть в конфиге

		[SerializeField] private Camera _camera;
		[SerializeField] private Vector2[] _koefBorder;

		[SerializeField] private int _zoomMax = 280;
		[SerializeField] private int _zoomMin = 120;

		[Inject] private readonly MapWindowView.MapWindowView _mapWindowView;

		/// <summary>
		///  Здесь хранится компонент кнопки из mapButton 
		/// </summary>
		Other.UIMapButton _button;


		/// <summary>
		/// Interpolates between the first two _koefBorder entries by zoom. Example: SizeView 200
		/// with the 120..280 range gives (200-120)/160 = 0.5, the midpoint. Needs at least two
		/// entries.
		/// </summary>
		public Vector2 KoefBorder
		{
			get
			{
				// Float division, because SizeView is a float. Vector2.Lerp clamps koef to 0..1.
				float koef = (SizeView - _zoomMin) / (_zoomMax - _zoomMin);
				Vector2 border = Vector2.Lerp(_koefBorder[0],_koefBorder[1], koef);
				return border;
			}
		}

		public float SizeView
		{
			get
			{
				if (Camera == null)
				{
					Debug.LogErrorFormat("[{0}]| Camera == null\n", GetType());
					// Falls back to 1 so callers still get a number when the camera is missing.
					return 1f;
				}

				return Camera.orthographicSize;
			}
		}

		#endregion

	
		private Camera Camera
		{
			get
			{
				if (_mapWindowView == null)
				{
					return null;
 				}

				return _mapWindowView.GetCamera();
			}
		}

		private void Start()
		{
			_camera = Camera;
		}


		private void LateUpdate()
		{
			// zooming
			if (Input.touchCount ==2)
			{
				// both touches
				Touch touch0 = Input.GetTouch(0);
				Touch touch1 = Input.GetTouch(1);
				//Calculate the position in the previous frame
				Vector3 touch0PreviousPos = touch0.position-touch0.deltaPosition;
				Vector3 touch1PreviousPos = touch1.position-touch1.deltaPosition;
				// find the magnitude of the vector (the distance) between the touches in eacch frame
				float prevTouchDeltaMag = (touch0PreviousPos - touch1PreviousPos).magnitude;
				float touchDeltaMag = (touch0.position - touch1.position).magnitude;
				//Find the difference in the distances between the each frame
				float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

				// A 50-pixel pinch changes the size by 5 units. It is then clamped to [_zoomMin,
				// _zoomMax].
				Camera.orthographicSize += deltaMagnitudeDiff * 0.1f;
				Camera.orthographicSize = Mathf.Clamp(Camera.orthographicSize, _zoomMin, _zoomMax);
			}
			
		}
		
		
	}
}
