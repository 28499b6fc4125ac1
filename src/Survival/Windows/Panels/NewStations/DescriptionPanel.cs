/*
 * Shows a level, an icon and a description in one call; the icon is set only when an Image is
 * assigned, since a missing or destroyed Unity object tests false.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows.Panels.NewStations
{
    public class DescriptionPanel : MonoBehaviour
    {
        [SerializeField] private Text _level;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _description;

        public void Set(string level, string icon, string description)
        {
            _level.text = level;
            if (_icon)
            {
                Other.UISupport.UISupport.SetSprite(_icon, icon);
            }

            _description.text = description;
        }
    }
}
