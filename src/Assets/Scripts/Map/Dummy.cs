using UnityEngine;

namespace Survival.Map
{
    public class Dummy : MonoBehaviour
    {
        /// <summary>
        /// Установка на позицию выбранного объекта.
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            // MapCameraManager moves this object to the chosen location before it plays the
            // close-up shot.
            transform.position = position;
        }
    }
}
