// Stand-in for UnityEngine.Screen (Unity engine): a fixed 1920x1080 landscape screen, settable by the start.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
    }
}
