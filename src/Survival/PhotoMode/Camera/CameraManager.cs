/*
 * Photo-mode camera component. Awake hides it and builds fresh CameraData, Listen connects a
 * joystick and the view to that data and centers it on the player, and Show toggles the camera.
 * GetPhoto renders one screen-sized frame and stamps a watermark into its top-right corner, and
 * OnDestroy stores the camera data through the data service.
 */
using Acme.Cloud.DataService.Interfaces;
using Survival.Models;
using Survival.PhotoMode.Camera.Controllers;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Survival.PhotoMode.Camera
{
    public class CameraManager : MonoBehaviour
    {
        [Inject] private readonly IDataService _dataService;
        
        [SerializeField] private Texture2D _watermark; 
        [SerializeField] private Texture2D _watermarkMask;
        
        private string             _saveKey;
        
        private UnityEngine.Camera _camera; 
        private CameraView          _cameraView;
        [SerializeField] private CameraData        _cameraData;
        
        private SphereMove         _sphereMove; 
        
        

        private CameraOnOffController _cameraOnOffController;

        /// <summary>
        /// Order matters: the save key and components are set before Load and before the controller
        /// that needs the camera.
        /// </summary>
        private void Awake()
        {
            _saveKey          = SettingsPrefs.GetKey(nameof(CameraManager));
            _camera           = GetComponent<UnityEngine.Camera>();
            _cameraView       = GetComponent<CameraView>();
            gameObject.SetActive(false);
            _cameraOnOffController = new CameraOnOffController(_camera);
            // Load always builds a new CameraData, replacing any serialized value.
            Load();
        }

        private void OnDestroy()
        {
            Save();
        }

        /// <summary>
        /// Must follow Awake, since it uses _cameraView and _cameraData; the view and mover share
        /// the same CameraData instance.
        /// </summary>
        public void Listen(Joystick joystick)
        {
            _sphereMove = new SphereMove(joystick, _cameraData);
            _cameraView.Listen(_cameraData);
            AttachToPlayer();
        }
        
        
        /// <summary>
        /// Returns early when the state already matches, so the controller is toggled only on a
        /// real change.
        /// </summary>
        public void Show(bool show)
        {
            if (gameObject.active == show)
            {
                return;
            }
            gameObject.SetActive(show);
            _cameraOnOffController.Show(show);
        }
        

        /// <summary>
        /// Renders into a temporary render texture with a 24-bit depth buffer and reads it into a
        /// new texture. It then restores the camera target and the active render texture and
        /// destroys the temporary one.
        /// </summary>
        public Texture2D GetPhoto()
        {
            var width  = Screen.width;
            var height = Screen.height;
            
            var screenFrame = new RenderTexture(width, height, 24);
            _camera.targetTexture = screenFrame;
            var image = new Texture2D(width, height);
            _camera.Render();
            RenderTexture.active = screenFrame;
            image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            image = AddWaterMark(ref image,_watermark);
            _camera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(screenFrame);

            return image;
        }

        /// <summary>
        /// The watermark and mask must have the same pixel count, otherwise the image comes back
        /// unchanged. Pixel i goes to column i % width and row i / width from the corner offset;
        /// with a 100×50 watermark on 1920×1080, i = 205 lands at (1825, 1032).
        /// </summary>
        private Texture2D AddWaterMark(ref Texture2D image, Texture2D watermark)
        {
            var watermarkPixels = watermark.GetPixels();
            var waterMarkMaskPixels = _watermarkMask.GetPixels();

            if (waterMarkMaskPixels.Length != watermarkPixels.Length)
            {
                return image;
            }
            var waterMarkSizeX = watermark.width;
            var waterMarkSizeY = watermark.height;
            
            //pivot bottom left Y X
            var x = image.width - waterMarkSizeX;
            var y = image.height - waterMarkSizeY;
            
            for (int i = 0; i < watermarkPixels.Length; i++)
            {
                var waterMarkPixel = watermarkPixels[i];
                
                // Black mask pixels leave the photo untouched; the others copy the watermark
                // colour, alpha included, without blending.
                if (waterMarkMaskPixels[i].gamma == Color.black)
                {
                    continue;
                }
                
                Color originalBackgroundPixel = new Color(waterMarkPixel.r, waterMarkPixel.g, waterMarkPixel.b,waterMarkPixel.a);
                
                var setXPos = x + i % waterMarkSizeX;
                var setYPos = y + i / waterMarkSizeX;
                
                image.SetPixel(setXPos, setYPos, originalBackgroundPixel);
            }

            // Uploads the changed pixels to the texture.
            image.Apply();
            return image;
        }
        
        private void Save()
        {
            _dataService.SetObject(_saveKey, _cameraData);
        }

        private void Load()
        {
            _cameraData = new CameraData();
        }
        
        /// <summary>
        /// Centers the camera 0.73 units below the player's position, or leaves the center
        /// unchanged when no Movement exists.
        /// </summary>
        private void AttachToPlayer()
        {
            var player = FindObjectOfType<Movement>();
            if (player == null)
            {
                return;
            }
            _cameraData.Center = player.transform.position - Vector3.up * 0.73f;
        }
    }
}
