/*
 * Result slot for an item. Set shows its icon, its background and a count that can be paired with
 * a current amount, passes the item to the description and hint components on the same object, and
 * activates the slot. IconsSet changes only the images and clears the count, leaving the stored
 * item as it is.
 */
using Acme.Helpers;
using InteractableDescription.Views;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradableResultSlot : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Image _background;
    [SerializeField] private Text _count;
    [SerializeField] private ItemObjectFindDescription _description;

    private ItemObjectDescription _description2;
    private Things.Models.Item _item;
    private global::Survival.Views.HintStatus.HintStatusComponent _hint;

    public void Set(Things.Models.Item item, int count = 1, bool withGrayBackground = false, int current = -1)
    {
        _item = item;
        _image.SetSprite(item.Icon);
        // The fixed gray sprite is used only when the item has no background and the caller asked
        // for it.
        if (string.IsNullOrEmpty(item.BackgroundIcon) && withGrayBackground == true)
        {
            _background.SetSprite("gray-icons");
        }
        else
        {
            _background.SetSprite(item.BackgroundIcon);
        }

        _count.text = count != 0 ? count.ToString() : string.Empty;
        // A current of -1 leaves just the count. When count exceeds current, current is wrapped in
        // a color tag, e.g. count 3 and current 1 give 1/3 with the 1 colored and a smaller /3.
        if (current != -1)
        {
            if (count > current)
            {
                _count.text = $"<color=#ff0000>{current}</color><size=18><color=#bdbdbd>/{_count.text}</color></size>";
            }
            else if (current != 0)
            {
                // Reached when current is at least count and not 0, e.g. current 5 of 3 gives an
                // uncolored 5/3; when both are 0 the text stays empty.
                _count.text = $"{current}<size=18><color=#bdbdbd>/{_count.text}</color></size>";
            }
        }

        InitAdditionalComponents(item);
        gameObject.SetActive(true);
    }

    private void InitAdditionalComponents(Things.Models.Item item)
    {
        if (_description == null)
        {
            _description = GetComponent<ItemObjectFindDescription>();
        }
        if (_description != null)
        {
            _description.SetItem(item);
        }
        // ItemObjectDescription is used only when no ItemObjectFindDescription exists; found
        // components are kept in fields, so later calls skip the lookup.
        if (_description == null)
        {
            _description2 = GetComponent<ItemObjectDescription>();
        }
        if (_description2 != null)
        {
            _description2.SetItem(item);
        }
        if (_hint == null)
        {
            _hint = GetComponent<global::Survival.Views.HintStatus.HintStatusComponent>();
        }
        if (_hint != null)
        {
            // The hint is keyed by the item's uid and anchored to this transform, 50 units above
            // it, with direction Above.
            _hint.Set(item.Uid.Uid, transform, new Vector3(0f, 50f, 0f), global::Survival.Views.HintStatus.HintStatusManager.HintDirection.Above);
        }
    }

    public Things.Models.Item GetItem()
    {
        return _item;
    }

    public void IconsSet(string icon, string background)
    {
        _image.SetSprite(icon);
        if (_description != null) _description.enabled = (icon != "unknown_cell_02");
        _background.SetSprite(background);
        _count.text = string.Empty;
    }
}
