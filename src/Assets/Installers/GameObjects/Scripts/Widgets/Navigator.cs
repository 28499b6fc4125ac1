/*
 * Points an on-screen arrow at the nearest interaction object while the arrow is switched on.
 * ShowNearInteractionObject turns the arrow on and Hide turns it off. While it is on, Update takes
 * the closest object from the interaction manager each frame, converts its position to screen
 * space through the UI pointer and tweens the arrow's Z rotation toward it. The arrow hides itself
 * when the manager has no objects or none lies within range.
 */
using System.Collections.Generic;
using DG.Tweening;
using InteractionObjects;
using Survival.Views;
using Survival.Views.Panels;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Widgets
{
    public class Navigator : MonoBehaviour
    {
        [Inject]
        private Movement _player;
        [Inject]
        private UiPointer _uiPointer;
        [Inject]
        private InteractionManager _interaction;
        [SerializeField] private Image _arrow;

        private bool _show;
        
        public void ShowNearInteractionObject()
        {
            gameObject.SetActive(true);
            _arrow.gameObject.SetActive(true);
            _show = true;
        }

        
        /// <summary>
        /// Returns the index of the closest object strictly under 150 units from the player, or -1
        /// when the list is empty or every object is farther. On equal distances the earlier entry
        /// wins, because equal values are skipped.
        /// </summary>
        private int GetNearest(List<InteractionObjectComponent> inters)
        {
            var distance = 150f;
            var index = -1;
            for (var i = 0; i < inters.Count; i++)
            {
                var dis = (inters[i].transform.position - _player.Position).magnitude;
                if (dis >= distance) continue;
                distance = dis;
                index = i;
            }

            return index;
        }

        private void Awake()
        {
            // Moving to first sibling makes the widget render beneath its UI siblings. Hide leaves
            // the widget's own GameObject active but the arrow off.
            transform.SetAsFirstSibling();
            Hide();
        }

        public void Hide()
        {
            _arrow.gameObject.SetActive(false);
            _show = false;
        }

        private void Update()
        {
            
            if (!_arrow.isActiveAndEnabled || !_show) return;

            if (_interaction.MyComponents == null || _interaction.MyComponents.Count == 0)
            {
                Hide();
                return;
            }
            
            
            var index = GetNearest(_interaction.MyComponents);

            if (index == -1)
            {
                Hide();
                return;
            }
            
            
            var target = _interaction.MyComponents[index].gameObject.transform.position;
            var direction = target - _player.Position;
            
            
            // This is the cosine between the player's facing and the target direction, not an
            // angle. Below zero the target is behind the player, and the arrow keeps its last
            // rotation.
            var angle = Vector3.Dot(_player.transform.forward, direction.normalized); 
            
            if (angle < 0) 
                return;
                
            

            
            var pos = _uiPointer.WorldToScreenPoint(target);
            pos = new Vector3(pos.x, pos.y, 0);

            // Worked through: a target 100 px right of the arrow and 100 px above or below it
            // gives atan(1) = 45 degrees and sign +1, so rot = -45 and the arrow tilts clockwise.
            // Because the vertical gap is absolute, a target below the arrow points the same way
            // as one above it.
            var yx = Mathf.Abs(pos.y - _arrow.transform.position.y);
            var xx = Mathf.Abs(pos.x - _arrow.transform.position.x); 
            var sign = (pos.x - _arrow.transform.position.x)/Mathf.Abs(pos.x - _arrow.transform.position.x);
            var rot =  -1 * sign * Mathf.Atan(xx/yx) * 180f/Mathf.PI;

            if (rot < -90) rot = -90;
            if (rot > 90) rot = 90;

            _arrow.transform.DORotate(new Vector3(0f, 0f, rot), 0.05f, RotateMode.Fast);
        }
    }
}
