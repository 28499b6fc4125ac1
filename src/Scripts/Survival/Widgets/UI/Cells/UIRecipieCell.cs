/*
 * Crafting station recipe card. Awake collects one Image per child of the resource grid. Set shows
 * the first result's icon and localized name, fills those images with the consumed items' icons in
 * order, hides the leftover images and toggles the blocked overlay. Clicks go through the
 * UISimpleButton that Awake finds on the same object, so Listen and Unlisten depend on Awake
 * having run.
 */
using Acme.Helpers;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System;
using InteractableInterface.StandartView;

namespace Survival.Widgets
{
    [RequireComponent(typeof(InteractableComponent))]
    public class UIRecipieCell : MonoBehaviour
    {
        [Inject] private Acme.Localization.Controllers.LocalizationManager _localization;

        [SerializeField] private InteractableComponent _interactable;
        [SerializeField] private GameObject _resource;
        [SerializeField] private Image _recipieIcon;
        [SerializeField] private Image _blockedSprite;
        [SerializeField] private GridLayoutGroup _resourceGrid;
        [SerializeField] private Text _recipieLable;
        
        public InteractableComponent InteractableComponent {
            get{
                return _interactable;
            }
        }

        private Image[] _resources;
        private UISimpleButton _button;

        private void Awake()
        {
            // Entries follow child order; a child without an Image leaves a null entry.
            int childCount = _resourceGrid.transform.childCount;
            _resources = new Image[childCount];
            for (int i = 0; i < childCount; i++) {
                Transform child = _resourceGrid.transform.GetChild(i);
                Image img = child.GetComponent<Image>();
                _resources[i] = img;
            }
            _button = GetComponent<UISimpleButton>();
        }

        public void Listen(Action onClick)
        {
            _button.Listen(onClick);
        }

        public void Unlisten()
        {
            _button.Unlisten();
        }

        public void Set(Models.StationRecipe recipie, bool canCreate = true)
        {
            // Only the first result slot is shown; an empty Result list throws here.
            var slot = recipie.Result[0];
            _recipieIcon.SetSprite(slot.Item.Icon);
            _recipieLable.text = _localization.Get(slot.Thing.Uid, "Name", false);

            int index = 0;
            // Consume must not have more entries than the grid has children, or indexing throws.
            foreach (var res in recipie.Consume)
            {
                var img = _resources[index];
                img.gameObject.SetActive(true);
                img.SetSprite(res.Item.Icon);
                index++;
            }

            // E.g. with five images and three consumed items, images 0 to 2 are shown and images 3
            // and 4 are hidden.
            if (_resources.Length > index) {
                for (int i = index; i < _resources.Length; i++) {
                    var img = _resources[i];
                    img.gameObject.SetActive(false);
                }
            }
            CanCreate(canCreate);
        }

        public void CanCreate(bool isCan)
        {
            // The blocked sprite is visible exactly when the recipe cannot be made.
            _blockedSprite.gameObject.SetActive(!isCan);
        }
    }
}
