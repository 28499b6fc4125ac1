/*
 * Looks ahead for island resources. While the player is on an island and the active scene is named
 * Game, every second Step casts a 3.5-unit ray from the screen centre against the ResOnIsland
 * layer. A hit with a ResOnIslandComponentMarker sets the check flag and records the tool it asks
 * for, and the getters expose these results.
 */
using Spreadsheets.Stepables;
using Survival.Islands.Data;
using Survival.Islands.ResOnIsland;
using Survival.Signals;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Survival.Activities
{
    public class HelperRaycastForPickRes : IStepable
    {
        private bool _isCheck;
        private Collider _coll;
        private RaycastHit _hit;
        private string _thing;
        private int _pause;
        private LayerMask _layerMask;
        private bool _isPlayerOnIsland;
        public HelperRaycastForPickRes(PlayerOnIsland playerOnIsland)
        {
            _layerMask = LayerMask.GetMask("ResOnIsland");
            playerOnIsland.Listen(OnPlayerIsland);
        }
        
        public bool IsRayCast()
        {
            return _isCheck;
        }

        public Collider GetCollider()
        {
            return _coll;
        }

        public Vector3 GetHitPoint()
        {
            // _coll is kept after a miss, so read IsRayCast first; this returns zero while no
            // collider has been hit.
            return _coll == null ? Vector3.zero : _hit.point;
        }

        public string GetUseItem()
        {
            return _thing;
        }
        
        private void RayCast()
        {
            if(Camera.main == null)
                return;
            
            if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f)),
                out _hit, 3.5f, _layerMask))
            {
                _coll = _hit.collider;
    
                if (_coll != null)
                {
                    var marker = _coll.GetComponent<ResOnIslandComponentMarker>();
                    if (marker != null)
                    {
                        // An empty Tool is reported as None.
                        _thing = (marker.Tool != string.Empty ? marker.Tool : "None");
                        _isCheck = true;
                        return;
                    }
                }

            }

            _isCheck = false;
        }

        public bool IsPaused { get; private set; }

        public void Step()
        {
            // Leaving the island clears the flag at once, without a cast.
            if (!_isPlayerOnIsland)
            {
                _isCheck = false;
                return;
            }
            
            if (SceneManager.GetActiveScene().name != "Game")
                return;
            // Throttle: the first qualifying step only counts to 1; the second reaches 2, resets
            // and casts.
            _pause++;
            if (_pause < 2)
                return;
            _pause = 0;
            RayCast();
        }

        private void OnPlayerIsland(bool state, Index arg2)
        {
            _isPlayerOnIsland = state;
        }
    }
}
