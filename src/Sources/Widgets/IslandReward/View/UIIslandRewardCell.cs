/*
 * Displays one island reward as an icon with a preformatted amount string passed through
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIIslandRewardCell : MonoBehaviour
    {
        [SerializeField] private Image _image;
        [SerializeField] private Text _count;
        [SerializeField] private CanvasGroup _canvas;

        public void Set(string icon, string amount)
        {
            Other.UISupport.UISupport.SetSprite(_image, icon);
            _count.text = amount;
        }
    }
}
