/*
 * Spawns, launches and expires projectiles. Charge creates one Ammo under the mount point, and
 * Shoot throws it along the camera's centre ray. _isCharge makes the two alternate, so a Shoot
 * without a prior Charge, or a second Charge, only logs. Shot ammo is tracked with a ten-second
 * expiry that Update enforces, and DestroyAmmo removes one early.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Survival.Activities
{
    public class LongrangeShooter : MonoBehaviour
    {
        [SerializeField] private Transform _placeForAmmo;
        [SerializeField] private Ammo _myAmmoPrefab;
        
        [Inject] private DiContainer _di;
        
        private bool _isCharge;
        private Ammo _currentChargedAmmo;
        private Transform _parent;

        private List<ShootedAmmo> _ammo = new List<ShootedAmmo>();
        /// <summary>
        /// Reused each frame to collect expired indices without a new allocation.
        /// </summary>
        private List<int> _numbersForDestory = new List<int>();
        
        private class ShootedAmmo
        {
            public GameObject Obj;
            public float TimeForDestroy;

            public ShootedAmmo(GameObject obj, float timeForDestroy)
            {
                Obj = obj;
                TimeForDestroy = timeForDestroy;
            }
        }
        
        public void Charge()
        {
            if (_isCharge)
            {
                Debug.Log("ошибка. уже заряжено, хватит");
                return;
            }

            _currentChargedAmmo = Instantiate(_myAmmoPrefab, _placeForAmmo, false);
            // Objects created with Instantiate are not injected by Zenject, so this fills the
            // Ammo's LongrangeHit signal.
            _di.Inject(_currentChargedAmmo);
            _isCharge = true;
        }

        public void Shoot()
        {
            if (!_isCharge)
            {
                Debug.Log("ошибка. не заряжено");
                return;
            }

            CreateParent();
            // Moving it under a shared, lazily created Ammo root stops it following the shooter
            // once fired; layer 0 is Default.
            _currentChargedAmmo.transform.SetParent(_parent);
            _currentChargedAmmo.gameObject.layer = 0;
            
            Ray cameraForward = Camera.main.ScreenPointToRay(new Vector3(Screen.width * .5f, Screen.height * .5f, 0));
            
            var rb = _currentChargedAmmo.GetComponent<Rigidbody>();
            rb.isKinematic = false;
            rb.AddForce(cameraForward.direction * 500);
            _isCharge = false;
            
            // Expires ten seconds after the shot.
            _ammo.Add(new ShootedAmmo(_currentChargedAmmo.gameObject, Time.time + 10));
        }

        private void CreateParent()
        {
            if (_parent == null)
            {
                _parent = new GameObject("Ammo").transform;
            }
        }

        public void DestroyAmmo(GameObject forDestroy)
        {
            if (forDestroy == null)
                return;

            for (int i = 0; i < _ammo.Count; i++)
            {
                // Matched by instance id; only the first match is destroyed.
                if (_ammo[i].Obj != null &&
                    _ammo[i].Obj.GetInstanceID() == forDestroy.GetInstanceID())
                {
                    Destroy(_ammo[i].Obj);
                    _ammo.RemoveAt(i);
                    return;
                }
            }
        }

        void Update()
        {
            _numbersForDestory.Clear();
            
            for (int i = 0; i < _ammo.Count; i++)
            {
                if (_ammo[i].TimeForDestroy < Time.time)
                {
                    _numbersForDestory.Add(i);
                }
            }
            
            // Removing from the last index down keeps the earlier indices valid: with expired
            // indices 1 and 3, index 3 goes first, then 1.
            for (int i = _numbersForDestory.Count - 1; i >= 0; i--)
            {
                if (_ammo[_numbersForDestory[i]].Obj != null)
                {
                    Destroy(_ammo[_numbersForDestory[i]].Obj);
                    _ammo.RemoveAt(_numbersForDestory[i]);
                }
            }
        }
    }
}
