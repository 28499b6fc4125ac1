/*
 * Rotates the object to Euler angles (-90, 0, 60) over 3.5 seconds with DOTween when Open is
 * called.
 */
using DG.Tweening;
using UnityEngine;

namespace Other
{
    public class OpenDoor : MonoBehaviour
    {
        public void Open()
        {
            transform.DORotate(new Vector3(-90, 0, 60), 3.5f);
        }
    }
}
