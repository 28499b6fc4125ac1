/*
 * Enemy projectile that flies straight along its forward axis and ends either at an obstacle found
 * in advance or on touching the player. Shoot must be called after spawning: it sets speed, damage
 * and owner, and sphere-casts ahead to cut the flight short at an obstacle. LateUpdate moves the
 * bullet on each unpaused frame and calls Hit once the travelled distance passes the limit. A
 * trigger contact with the player fires both damage signals instead. Hit plays an impact or a
 * fade, and the object is destroyed after the hit clip's length.
 */
using System.Collections;
using DG.Tweening;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Components
{
    public class Bullet : MonoBehaviour, IPause
    {
        [SerializeField] private AudioClip _hit;
        [SerializeField] private float _speed = 1;
        [SerializeField] private int _currentDamage;
        [SerializeField] private Vector3 _start; 
		[SerializeField] private ParticleEmitter _splash;
        [Inject] private Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;
		private float _distance;
        private bool _inEmptiness = true;
        private EnemyIndex _parent;
        private AudioSource _audioSource;
        private float _radius;
        private bool _end;

        public bool Pause { private get; set; }

        public void Shoot(float speed, int damage, float maxDistance, EnemyIndex parent)
        {
            _currentDamage = damage;
            _speed = speed;
            _start = transform.position;
            _distance = maxDistance;
            _parent = parent;

            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }

            // The cast radius is half the mesh's height.
            _radius = gameObject.GetComponent<MeshRenderer>().bounds.size.y/2;

            int mask = LayerMask.GetMask(new string[] { "Default", "Island", "DropContainer", "Wall" });
            RaycastHit[] hits = Physics.SphereCastAll(transform.position, _radius, transform.forward, maxDistance,
                mask);

            if (hits.Length > 0)
            {
                // Any cast hit shortens the flight to that hit's distance and marks that the path
                // ends on something.
                _distance = hits[0].distance;
                _inEmptiness = false;
            }
        }

        private void Move()
        {
            // This also keeps running after Hit, while the bullet fades or splashes.
            transform.position += transform.forward * _speed * Time.deltaTime;
        }

        private void LateUpdate()
        {
            if (Pause)
            {
                return;
            }

            Move();

            if (PathOver() && !_end)
            {
                Hit();
            }
        }

        private bool PathOver()
        {
            // The comparison uses squares. With a limit of 15, travelling 15.1 gives 225 < 228.01,
            // so the path is over.
            return _distance * _distance < SqrPath();
        }

        private float SqrPath()
        {
            return (transform.position - _start).sqrMagnitude;
        }

        private void Hit(bool player = false)
        {
			_end = true;
			// Hitting the player or an obstacle hides the mesh and shows the splash and sound.
			// Reaching the limit in open air shrinks the bullet to zero instead.
			if (player || !_inEmptiness)
            {
                gameObject.GetComponent<MeshRenderer>().enabled = false;
				_splash.gameObject.SetActive(true);
				_audioSource.PlayOneShot(_hit);
            }
			else
            {
				transform.DOScale(0, _hit.length).SetEase(Ease.Linear);
			}

			StartCoroutine(Destroy());
        }

		private IEnumerator Destroy()
		{
			// The hit clip's length sets how long the bullet lingers after Hit in both cases.
			yield return new WaitForSeconds(_hit.length);
			Destroy(gameObject);
		}

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player"))
            {
                return;
            }

            _damage.Fire(_parent.Uid, _currentDamage);
            _damageWithPosition.Fire(_parent.ToString(), _currentDamage, transform.position);

            Hit(true);
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(transform.position, _radius);
        }
	}
}
