/*
 * Wraps the Animator on an enemy object and drives its Move, Alarm and Alive parameters and its
 * Hit and GetHit triggers. Pause works by setting the playback speed to 0. The constructor throws
 * if no Animator is found, so the other members assume one exists.
 */
using Survival.Ai.Components.Interfaces;
using UnityEngine;
using UnityEngine.AI;

namespace Survival.Ai.Components
{
    public class AnimatorManager : IMortalAnimation, IAttackAnimation, IPause
    {
        private Animator _animator;
        private bool _alarm;

        public AnimatorManager(GameObject crab)
        {
            _animator = crab.GetComponent<Animator>();
            if(!_animator)
            {
                throw new System.NullReferenceException("[CrabAnimatorManager] Can't find Animator in " + crab.name);
            }
        }

        public bool Pause
        {
            set
            {
                if (_animator != null)
                {
                    // Unpausing always sets the speed to 1, overwriting any other speed.
                    _animator.speed = value ? 0 : 1;
                }
            }
        }

        public bool Move
        {
            get
            {
                return _animator.GetBool("Move");
            }

            set
            {
                _animator.SetBool("Move", value);
            }
        }

        public bool Alarm
        {
            set
            {
                // Skips SetBool when the value is unchanged; the cache starts false.
                if (value == _alarm)
                {
                    return;
                }
            
                _alarm = value;
                _animator.SetBool("Alarm", _alarm);
            }
        }

        public void Attack()
        {
            _animator.SetTrigger("Hit");
        }

        public void GetHit()
        {
            // No hit reaction plays once Die has cleared Alive.
            if (_animator.GetBool("Alive"))
                _animator.SetTrigger("GetHit");
        }

        public void Die()
        {
            _animator.SetBool("Alive", false);
        }
        
        public AnimatorStateInfo GetState()
        {
            // Reads layer 0 only.
            return _animator.GetCurrentAnimatorStateInfo(0);
        }
    }
}
