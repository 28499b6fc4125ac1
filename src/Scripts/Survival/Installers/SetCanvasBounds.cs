using UnityEngine;

public class SetCanvasBounds : MonoBehaviour
{
	public RectTransform panel;          // Reference to the panel
	private Rect lastSafeArea = new Rect(0, 0, 0, 0);   // Last applied safe area

	/// <summary>
	/// The safe area is read once at start. Later changes in orientation or resolution are not
	/// applied.
	/// </summary>
	private void Start()
	{
		Rect safeArea = Screen.safeArea;

		if (safeArea != lastSafeArea)
		{
			ApplySafeArea(safeArea);
		}
	}

	private void ApplySafeArea(Rect area)
	{
		// Convert safe area rectangle from absolute pixels to normalized anchor coordinates
		Vector2 anchorMin = area.position;
		Vector2 anchorMax = area.position + area.size;
		// Example: a safe area from y=100 to 2300 on a 2400-pixel-tall screen gives anchors 0.042
		// to 0.958.
		anchorMin.x /= Screen.width;
		anchorMin.y /= Screen.height;
		anchorMax.x /= Screen.width;
		anchorMax.y /= Screen.height;

		panel.anchorMin = anchorMin;
		panel.anchorMax = anchorMax;

		// Update records
		lastSafeArea = area;
	}
}
