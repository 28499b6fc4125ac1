/*
 * Sets an icon sprite and fades the whole object; Alpha looks up the CanvasGroup on the same
 * object each call, so one must be present.
 */
using Acme.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIIconAcpected : MonoBehaviour
    {
        [SerializeField] private Image _icon;

        public void Set(string value)
        {
            Other.UISupport.UISupport.SetSprite(_icon, value);
        }

        public void Alpha(float alpha)
        {
            GetComponent<CanvasGroup>().alpha = alpha;
        }
    }
}
