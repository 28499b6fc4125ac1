/*
 * Shows upgrade progress between two level labels. It switches between an enabled and a disabled
 * upgrade button depending on whether progress is complete, or hides both and shows a max-level
 * label. Listen and Unlisten attach and detach the callers' actions on both buttons.
 */
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIUpgradableDisplay : MonoBehaviour
    {
        [SerializeField] private Text _prevLevel;
        [SerializeField] private Text _nextLevel;
        [SerializeField] private Slider _progressBar;
        
        [SerializeField] private UISimpleButton _upgradeEnabled;
        [SerializeField] private UISimpleButton _upgradeDisabled;
        
        [SerializeField] private Text _maxLevel;

        public void Listen(System.Action onUpgradeEnabled, System.Action onUpgradeDisabled)
        {
            _upgradeEnabled.Listen(onUpgradeEnabled);
            _upgradeDisabled.Listen(onUpgradeDisabled);
        }

        public void Unlisten()
        {
            _upgradeEnabled.Unlisten();
            _upgradeDisabled.Unlisten();
        }

        /// <summary>
        /// Hides both upgrade buttons. SetProgress is what shows one of them again and hides the
        /// max-level label.
        /// </summary>
        public void SetMaxLevel()
        {
            GameObjectHelpers.Deactivate(_upgradeEnabled);
            GameObjectHelpers.Deactivate(_upgradeDisabled);
            GameObjectHelpers.Activate(_maxLevel);
            _progressBar.value = 1;
        }

        public void SetLevel(string prev, string next)
        {
            _prevLevel.text = prev;
            _nextLevel.text = next;
        }

        public void SetProgress(float normalized)
        {
            GameObjectHelpers.Deactivate(_maxLevel);
            
            // Only progress below 1 shows the disabled button; for example, 0.75 fills the slider
            // to 0.75. A value of 1 or more pins the slider at 1 and shows the enabled button.
            if (normalized < 1)
            {
                _progressBar.value = normalized;
                GameObjectHelpers.Activate(_upgradeDisabled);
                GameObjectHelpers.Deactivate(_upgradeEnabled);
            }
            else
            {
                _progressBar.value = 1;
                GameObjectHelpers.Deactivate(_upgradeDisabled);
                GameObjectHelpers.Activate(_upgradeEnabled);
            }
        }
    }
}
