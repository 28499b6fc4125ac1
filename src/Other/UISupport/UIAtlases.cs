using UnityEngine;

namespace Other.UISupport
{
    // The sprites of the interface's atlases by name (blank ones that carry the name).
    public static class UIAtlases
    {
        public static Sprite GetSprite(string name)
        {
            return UISupport.GetSprite(name);
        }
    }
}
