/*
 * Shows the player's held tool or weapon and plays its arm animations. Start clones each
 * configured mesh under _parent, hidden, into _tools. Draw picks one by name, shows it and plays
 * its draw clip. Use and UseWeapon play a use or attack clip and start CompleteAction, which,
 * while a tool is drawn, waits, sets the mesh's visibility and then runs the caller's callback.
 * Delay and _nextTime come from clip length and speed: UseWeapon ignores calls before _nextTime,
 * and the static Reload event passes Delay to listeners. Disable stops pending coroutines and
 * clears the current tool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Things.Enums;
using UnityEngine;
using Zenject;
using Survival.Activities;
using Survival.Models;

namespace Survival.Drawers
{
    public class ArmsDrawer : MonoBehaviour
    {
        [SerializeField] private Animation _animator;
        [SerializeField] private GameObject _arms;
        [SerializeField] private GameObject _boatArms;

        /// <summary>
        /// Static, so it is shared by every instance; CompleteAction raises it with the current
        /// Delay when an animated action starts.
        /// </summary>
        public static Action<float> Reload;

        /// <summary>
        /// Earliest Time.time at which UseWeapon accepts another attack; Use and UseWeapon set it
        /// to now plus Delay.
        /// </summary>
        private float _nextTime;
        
        [SerializeField] private Transform _parent;
        [Inject] private ArmsData _db;
        /// <summary>
        /// One runtime entry per configured tool, each owning its own hidden mesh instance; filled
        /// once in Start.
        /// </summary>
        private readonly List<ToolsSettings> _tools = new List<ToolsSettings>();
        
        private ToolsSettings _current;
        [Inject] private DiContainer _di;

        public bool IsDrawing { get; private set; }
        /// <summary>
        /// Length of the last started clip scaled by its playback speed; static, and overwritten by
        /// each Draw, Use and UseWeapon call.
        /// </summary>
        public static float Delay { get; private set; }
        public static  bool IsAnimate { get; private set; }

        public GameObject Current => _current != null ? _current.ObjectMesh : null;
        
        private void Start()
        {
            IsDrawing = false;
            
            foreach (var tools in _db.List)
            {
                var obj = Instantiate(tools.MeshObject, _parent, false);
                obj.SetActive(false);

                _tools.Add(new ToolsSettings
                {
                    Name = tools.Name,
                    ObjectMesh = obj,
                    Draw = tools.Draw,
                    Use = tools.Use,
                    DelayDamage = tools.DelayDamage
                });
            }
            _animator.Play("Idle");
        }

        public void ShowBoatArms(bool show)
        {
            _arms.SetActive(!show);
            _boatArms.SetActive(show);
        }

        public void Disable()
        {
            IsDrawing = false;
            IsAnimate = false;

            // Stops any pending CompleteAction, so its callback never runs after disabling.
            StopAllCoroutines();

            if (_animator != null)
                _animator.Play("Idle");

            if (_current != null && _current.ObjectMesh != null)
            {
                _current.ObjectMesh.SetActive(false);
                _current = null;
            }
        }


        public void Draw(string uid)
        {
            Draw(ThingUse.None, uid);
        }

        public void Draw(ThingUse use, string uid)
        {
            
            // While a tool is drawn, new draws are ignored until Disable resets IsDrawing.
            if (IsDrawing)
                return;
            
            // There is no break, so if two tools share a name the last match wins.
            foreach (var tool in _tools)
            {
                if(tool.Name == uid)
                {
                    _current = tool;
                }
            }
            
            if (_current == null)
                return;
            
            _current.ObjectMesh.SetActive(true);
            IsDrawing = true;
            _animator.Play(_current.Draw);


            // Example: a 0.5 s clip at speed 1 gives Delay 0.5 * 2 / 1 = 1 s; at speed 2 it gives
            // 0.5 s.
            Delay = _animator[_current.Draw].length * 2f/ _animator[_current.Draw].speed;
        }

        public bool Use(ThingUse use, Action action, Action actionStart = null)
        {
            if (_current == null)
                return false;
            
            _animator.Play(_current.Use);
            // True for every use except the two hook kinds; passed on as the mesh's visibility
            // after the wait, so hooks end hidden.
            var a = use != ThingUse.Hook && use != ThingUse.MetalHook;
            
            if (use == ThingUse.FishingRod)
            {
                Delay = _animator[_current.Use].length * 2f / _animator[_current.Use].speed;
                // For the rod the callback fires halfway through the clip, unscaled: a 1 s clip at
                // speed 1 waits 0.5 s while Delay is 2 s.
                StartCoroutine(CompleteAction(action, _animator[_current.Use].length / 2f, true, actionStart));
            }
            else
            {
                // The wait is DelayDamage unscaled, but Delay divides it by clip speed:
                // DelayDamage 0.6 at speed 2 gives Delay 0.3.
                Delay = _current.DelayDamage / _animator[_current.Use].speed;
                StartCoroutine(CompleteAction(action, _current.DelayDamage, a, actionStart));
            }
            _nextTime = Time.time + Delay;
            return true;
        }

        public void UseWeapon(string uid, Action action, Action actionStart = null)
        {
            if (Time.time < _nextTime)
                return;
            
            // With no tool in hand, the named one is selected and drawn first.
            if (_current == null)
            {
                foreach (var tool in _tools)
                {
                    if (tool.Name == uid)
                    {
                        _current = tool;
                    }
                }

                Draw(uid);
            }
            
            UseWeapon(action, actionStart);
        }

        public void UseWeapon(Action action, Action actionStart)
        {
            if (Time.time < _nextTime)
                return;
            
            if (_current == null)
                return;
            
            // Any tool whose name contains "Hook" plays the shared "Attack_Tools" clip instead of
            // its own use clip.
            var anim = _current.Name.Contains("Hook") ? "Attack_Tools" : _current.Use;
            
            _animator.Play(anim);
            // Unlike Draw, there is no doubling here: Delay is clip length over speed.
            Delay = _animator[anim].length  / _animator[anim].speed;
            _nextTime = Time.time + Delay;
            
            StartCoroutine(CompleteAction(action, _current.DelayDamage, true, actionStart));
        }

        /// <summary>
        /// With no tool drawn there is no wait, so the callback runs inside the StartCoroutine call
        /// itself.
        /// </summary>
        private IEnumerator CompleteAction(Action action, float timeBefore, bool enabled, Action actionStart)
        {
            if (IsDrawing)
            {
                IsAnimate = true;
                
                actionStart?.Invoke();
                Reload?.Invoke(Delay);
                yield return new WaitForSeconds(timeBefore);
                if(_current != null)
                    _current.ObjectMesh.SetActive(enabled);
            }

            action?.Invoke();
            IsAnimate = false;
        }

        public Activities.LongrangeShooter GetShooter()
        {
            if(_current == null)
                return null;
            
            // The container injects the shooter's dependencies each time it is fetched.
            var sh = Current.GetComponent<Activities.LongrangeShooter>();
            _di.Inject(sh);
            return sh;
        }
    }
}
