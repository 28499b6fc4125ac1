/*
 * A serializable tutorial highlight identified by a uid. Activate shows the element and its
 * background and moves the touch target to the end of its siblings so it draws on top. Deactivate
 * hides both and moves the touch target to the front of its siblings.
 */
using UnityEngine;

namespace Tutorial
{
    [System.Serializable]
    public class UITutorialElement
    {
        [SerializeField] private string _uid;
        [SerializeField] private GameObject _element;
        [SerializeField] private GameObject _background;
        [SerializeField] private Transform _elementTouch;

        public string Uid => _uid;

        public void Activate()
        {
            _element.SetActive(true);
            _background.SetActive(true);
            _elementTouch.SetAsLastSibling();
        }
        
        public void Deactivate()
        {
            _element.SetActive(false);
            _background.SetActive(false);
            _elementTouch.SetAsFirstSibling();
        }
    }
}
