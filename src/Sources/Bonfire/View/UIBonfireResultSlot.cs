/*
 * Shows a finished bonfire item's icon, background and count, and passes the item to a description
 * component on the same object. That component is fetched in Awake, so Set must not run before
 * Awake.
 */
using Acme.Helpers;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

public class UIBonfireResultSlot : MonoBehaviour
{
	[SerializeField] private Image _image;
	[SerializeField] private Image _background;
	[SerializeField] private Text _count;

	private InteractableDescription.Views.ItemObjectFindDescription _description;

    private void Awake()
    {
        _description = GetComponent<InteractableDescription.Views.ItemObjectFindDescription>();
    }

    /// <summary>
    /// Count defaults to 1. The description component gets the same item so its details match the
    /// icon.
    /// </summary>
    public void Set(Item item, int count = 1)
    {
        Other.UISupport.UISupport.SetSprite(_image, item.Icon);
        Other.UISupport.UISupport.SetSprite(_background, item.BackgroundIcon);
		_count.text = count.ToString();

        _description.SetItem(item);
	}
}
