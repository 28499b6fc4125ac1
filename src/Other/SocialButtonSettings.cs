using System.Collections.Generic;
using Survival.Map;
using UnityEngine;

namespace Other
{
    // The social network links shown by the pause window and the map's side panel.
    [CreateAssetMenu(menuName = "Social Button Settings", fileName = "SocialButtonSettings")]
    public class SocialButtonSettings : UnityEngine.ScriptableObject
    {
        public List<SocialButton.Settings> SocialButtons = new List<SocialButton.Settings>();

        public string GetUrl(string id)
        {
            var button = SocialButtons.Find(b => b.Id == id);
            return button != null ? button.Url : string.Empty;
        }
    }
}
