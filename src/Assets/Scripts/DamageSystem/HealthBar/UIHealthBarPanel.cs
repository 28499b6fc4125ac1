/*
 * A single health bar widget: a slider sets the fill, and there are helpers to show, place and
 * destroy the widget. HealthBarManager drives these helpers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DamageSystem.HealthBar
{
    public class UIHealthBarPanel : MonoBehaviour
    {
        [SerializeField]
        private Slider _slider;
            
        [HideInInspector]
        public bool AvailableToShow;
        
        /// <summary>
        /// Last visibility passed to Show, so SetActive runs only when the value changes. It starts
        /// false, which matches the inactive state panels are created in.
        /// </summary>
        private bool _isShow;

        public void SetNormalizedValue(float value)
        {
            _slider.value = value;
        }
        
        public void Show(bool cond)
        {
            if (_isShow != cond)
            {
                gameObject.SetActive(cond);
                _isShow = cond;
            }
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void Destroy()
        {
            // Unity's overloaded null check is true for an already destroyed object, so a second
            // call does nothing.
            if(this!=null && gameObject != null)
                Destroy(gameObject);
        }
    }
}
