using UnityEngine;
using UnityEngine.UI;

namespace EnemyNotificationSystem.Static
{
    // The fixed on-screen warning of the enemy notification system: the icon of the last enemy and how many attack.
    public class UIStaticENSPanel : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _count;

        public void Show(Sprite icon, int count)
        {
            if (icon != null)
            {
                _icon.sprite = icon;
            }

            _count.text = count > 1 ? count.ToString() : string.Empty;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
