// Stand-in for the QuickOutline asset-store component (global namespace): the outline is drawn by the renderer,
// which headless has none; the component only keeps whether it is enabled.
public class Outline : UnityEngine.MonoBehaviour
{
}
