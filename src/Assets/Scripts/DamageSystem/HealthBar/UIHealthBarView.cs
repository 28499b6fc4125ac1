/*
 * Holds the health bar prefab and creates each bar as an inactive child of this panel.
 */
using Acme.Gui.Abstractions;
using UnityEngine;

namespace DamageSystem.HealthBar
{
    public class UIHealthBarView : AbstractPanel
    {
        [SerializeField]
        private UIHealthBarPanel _healthBarPrefab;
        
        public UIHealthBarPanel Create()
        {
            // With worldPositionStays false, the copy keeps its prefab local transform under this
            // panel.
            var panel = Instantiate(_healthBarPrefab, transform, false);
            panel.gameObject.SetActive(false);
            return panel;
        }
        
        public bool IsActive => gameObject.activeSelf;
    }
}
