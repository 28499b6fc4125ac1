// Stand-in for UnityEngine.Light and RenderSettings (Unity engine): lighting values kept as set.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.gray;
        public static Color ambientSkyColor { get; set; } = Color.gray;
        public static Material skybox { get; set; } = new Material((Shader)null);
    }
}
