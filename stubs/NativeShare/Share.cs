// Stand-in for Plugins.NativeShare.Share (a native sharing plugin): headless there is no share sheet, so the request is logged.
using UnityEngine;

namespace Plugins.NativeShare
{
    public static class Share
    {
        public static void Sharing(string title, string text, string file)
        {
            Debug.Log("[NativeShare] share \"" + title + "\": \"" + text + "\" file: " + file);
        }
    }
}
