/*
 * Swims the object back and forth along Z at x = -7 and height DEEP, tweening with DOTween from
 * -DISTANCE to +DISTANCE over TIME seconds and back again. Before each leg it turns to face a
 * point just above the centre of the path. Finishing the return leg calls Start again, which snaps
 * the object to -DISTANCE and repeats the loop.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Other
{
    public class Dolphin : MonoBehaviour
    {
        [SerializeField] private float TIME = 600f;
        [SerializeField] private float DISTANCE= 100f;
        [SerializeField] private float DEEP = -2f;
        

        private void Start()
        {
            transform.position = new Vector3(-7, DEEP, -DISTANCE);
            LookAt();
            transform.DOMove(new Vector3(-7, DEEP, DISTANCE), TIME).OnComplete(ComeBack);
        }
        
        private void LookAt()
        {
            transform.LookAt(new Vector3(-7, DEEP + 0.5f, 0));
        }

        private void ComeBack()
        {
            LookAt();
            transform.DOMove(new Vector3(-7,DEEP, -DISTANCE), TIME).OnComplete(Start);
        }
    }
}
