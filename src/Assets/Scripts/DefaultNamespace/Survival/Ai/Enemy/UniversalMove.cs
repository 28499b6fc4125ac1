/*
 * Base enemy mover and actor: it handles animation triggers, pausing and stopping, and leaves the
 * movement methods as virtual no-ops for subclasses. Pause and Resume freeze and restore the
 * Animator through its speed, and _isPause makes repeated calls do nothing. Stop sets a flag that
 * blocks later StartAnimation(string) calls and suppresses end-of-animation callbacks; nothing
 * here clears it.
 */
using UnityEngine;
using Interfaces = DefaultNamespace.Survival.Ai.Enemy.Interfaces;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    using System;

    public class UniversalMove : MonoBehaviour, Interfaces.IEnemyMove, Interfaces.IEnemyAct
    {
        /// <summary>
        /// Set by StartAnimation(string) and run by EndAnimation. Each call replaces the previous
        /// callback, and a call without one clears it.
        /// </summary>
        protected Action _endAnimation;
        private Animator _animator;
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
            if (_isPause) return;

            var tempAnimator = GetAnimator();   
            if(tempAnimator != null)
                tempAnimator.speed = 0;
            
            _isPause = true;
        }

        public void Resume()
        {
            if (!_isPause) return;
            var tempAnimator = GetAnimator();   
            if(tempAnimator != null)
                tempAnimator.speed = 1;
            _isPause = false;
        }

        public virtual void Idle(params string[] parameters)
        {
        }

        public virtual void Move(Vector3 point, float time)
        {
        }

        public virtual GameObject MoveToNearObject(float acceleration, Action endMove)
        {
            return null;
        }

        public virtual void MoveTo(float acceleration, Action startAttack = null)
        {
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        /// <summary>
        /// The uid is used as an Animator trigger name. The this/gameObject checks use Unity's
        /// overloaded null comparison, so a destroyed component skips the trigger but still keeps
        /// the callback.
        /// </summary>
        public void StartAnimation(string uid, Action endAnimation = null)
        {
            if (_isStop) return;
            _endAnimation = endAnimation;
            var tempAnimator = GetAnimator();
            if(this != null && gameObject!= null && tempAnimator != null)
                tempAnimator.SetTrigger(uid);
        }

        /// <summary>
        /// Subclasses call this when an animation finishes. It does nothing after Stop or when no
        /// callback was stored.
        /// </summary>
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

        /// <summary>
        /// Looks up the Animator once and caches it. Returns null when the object has none or has
        /// been destroyed.
        /// </summary>
        protected Animator GetAnimator()
        {
            if (_animator == null && this != null && gameObject != null)
            {
                _animator = GetComponent<Animator>();
            }

            return _animator;
        }
    }
}
