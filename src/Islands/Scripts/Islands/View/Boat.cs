/*
 * Moves a boat to a target with a DOTween tween and keeps the player standing on it while it
 * moves. Swim starts the tween, pushes the scene's WaterMove toward the look point and turns the
 * player to face it. Update then re-places the player 0.75 above the boat every frame while
 * swimming. Stop runs on tween completion: it kills the tweens, stops the water and clears the
 * swim flag at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ModestTree;
using Other;
using Quests;
using UnityEngine;
using Survival.Controllers;
using Survival.Signals;
using Zenject;
using UnityEngine.SceneManagement;

namespace Survival.Islands.View
{
    public class Boat : MonoBehaviour
    {
        private WaterMove _waterMove;
        
        [Inject] private MovementController _movement;
        [Inject] private PlayerLookAt _playerLookAt;
        private bool _isSwim;
        private Vector3 _position;
     
        public void Swim(Vector3 position, Vector3 see, int time)
        {
            _isSwim = true;
            SetPlayer();
            transform.DOMove(position, time).SetEase(Ease.InSine).OnComplete(Stop);
            AccelerationWaterSpeed(see);
            _position = position;
            _playerLookAt.Fire(see, 0.01f);
        }

        public void SetPlayer()
        {
            _movement.SetPosition(gameObject.transform.position + new Vector3(0, 0.75f, 0));
        }

        private void AccelerationWaterSpeed(Vector3 to)
        {
            if (!GetWater())
                return;
            
            var time = 180;
            // Pushes the water along the unit direction from the boat to the look point, scaled by
            // 1000, over a fixed duration of 180.
            _waterMove.Move((to - transform.position).normalized * 1000, time);
        }

        private bool GetWater()
        {
            if (_waterMove == null)
            {
                _waterMove = FindObjectOfType<WaterMove>();
            }

            return _waterMove != null;
        }

        public void Stop()
        {
            StartCoroutine(WaitLastUpdate());

            gameObject.transform.DOKill();
            if (GetWater())
            {
                _waterMove.Stop();
            }
        }

        /// <summary>
        /// The flag is cleared only at the end of the frame, so Update keeps the player on the boat
        /// through the final frame.
        /// </summary>
        IEnumerator WaitLastUpdate()
        {
            yield return new WaitForEndOfFrame();
            _isSwim = false;
        }

        public void Pause()
        {
            gameObject.transform.DOPause();
        }

        public void Resume()
        {
            gameObject.transform.DOPlay();
        }

        private void Update()
        {
            if (_isSwim && gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                SetPlayer();
            }
        }
    }
}
