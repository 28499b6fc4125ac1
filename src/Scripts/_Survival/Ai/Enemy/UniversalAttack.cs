/*
 * Attack component that plays attacks only through Animator triggers and reports the end of an
 * animation to a stored callback. StartAnimation sets the trigger and keeps the callback, and
 * EndAnimation, called from derived code, invokes it unless Stop was called. Pause and Resume
 * freeze and restore the animator through its speed. Nothing here clears _isStop once Stop sets
 * it, so it blocks all later animations, callbacks and sounds. Listen, Unlisten, MeleeAttack,
 * StartTimerForNextAttack, GetNearObject and the index overload of StartAnimation do nothing here.
 */
using System;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Interfaces;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    public class UniversalAttack : MonoBehaviour, IEnemyAttack, IEnemyAct
    {
        private Action _endAnimation;
        private Animator _animator;
        private AudioSource _audio;
        private string _uid;

        protected bool _isPause;
        protected bool _isStop;


        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        public void Stop()
        {
            _isStop = true;
        }

        public void Pause()
        {
            if (_isPause)
            {
                return;
            }

            // Speed 0 freezes the animator; Resume sets it back to 1, replacing any other speed
            // set elsewhere.
            var animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 0;
            }

            _isPause = true;
        }

        public void Resume()
        {
            if (!_isPause)
            {
                return;
            }

            var animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 1;
            }

            _isPause = false;
        }

        public virtual void MeleeAttack(params string[] parameters)
        {
        }

        public ConstructionInstance GetNearObject()
        {
            return null;
        }

        public void StartTimerForNextAttack()
        {
        }

        public void SetUid(string uidl)
        {
            _uid = uidl;
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
            if (_isStop)
            {
                return;
            }

            // Each call replaces the callback, so only the latest one fires.
            _endAnimation = endAnimation;
            var animator = GetAnimator();
            if (animator != null)
            {
                animator.SetTrigger(uid);
            }
        }

        protected void EndAnimation()
        {
            if (_endAnimation != null && !_isStop)
            {
                _endAnimation.Invoke();
            }
        }

        public void StartAnimation(int index, Action endAnimation = null)
        {
        }

        protected Animator GetAnimator()
        {
            // The animator is looked up once and cached; the this check covers a component that
            // Unity has already destroyed.
            if (_animator == null && this != null && gameObject != null)
            {
                _animator = GetComponent<Animator>();
            }

            return _animator;
        }

        protected void PlaySound(AudioClip clip)
        {
            // No sound plays while paused or stopped.
            if (_isPause || _isStop)
            {
                return;
            }

            if (_audio == null)
            {
                // The AudioSource is fetched on first use and cached.
                _audio = GetComponent<AudioSource>();
            }

            _audio.PlayOneShot(clip);
        }
    }
}
