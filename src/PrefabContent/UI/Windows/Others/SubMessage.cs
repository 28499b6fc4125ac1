/*
 * Fills one message row: an icon, a text label and a background. Both images are looked up by
 * sprite name through UISupport.SetSprite.
 */
using Other.UISupport;

namespace Survival.Views.PrimitiveView
{
    using UnityEngine;
    using UnityEngine.UI;

    public class SubMessage : MonoBehaviour
    {
        #region Serilize Fields

        [SerializeField] private Image _icon;
        [SerializeField] private Text _lable;
        [SerializeField] private Image _background;

        #endregion

        #region Public Methods

        public void Set(string spriteName, string text, string background)
        {
            UISupport.SetSprite(_icon, spriteName);
            _lable.text = text;
            UISupport.SetSprite(_background, background);
        }

        #endregion
    }
}
