/*
 * Exposes its own Image as Finger plus a serialized circle Image, and hides itself in Awake until
 * a station component activates it.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class InteractableSelecterInventory : MonoBehaviour
{
    [SerializeField] private Image _circle;

    private Image _finger;

    private void Awake()
    {
        _finger = GetComponent<Image>();
        gameObject.SetActive(false);
    }

    public Image Finger => _finger;

    public Image Circle => _circle;
}
