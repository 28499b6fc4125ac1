/*
 * Handles clicks on text links, whose ID arrives as the object's name in a dotted form. The first
 * segment selects the action: open the matching station, show a localized item popup, or open
 * crafting, optionally for a given thing. Clicks are ignored while the game is paused, which is
 * tracked through the pause signal.
 */
using System;
using System.Linq;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using Quests;
using Survival.Components;
using Survival.Signals;
using Survival.Windows.Panels;

namespace InteractableDescription.Managers
{

    public class LinkDescriptionManager : BaseDescriptionManager
    {
        public override ObjectDescriptionType Type => ObjectDescriptionType.Link;
        public override DescriptionType TypeDescription => DescriptionType.Link;

        private readonly LocalizationManager _localization;
        private readonly HudControlsManager _hudControlsManager;
        private readonly OpenStation _openStation;
        private bool _isPause;


        public LinkDescriptionManager(LocalizationManager localization,
                                      HudControlsManager controlsTransition,
                                      OpenStation openStation,
                                      Pause pause)
        {
            _localization = localization;
            _hudControlsManager = controlsTransition;
            _openStation = openStation;
            pause.Listen(OnPause);
        }

        public override void Show(BaseObjectDescription obj,
                                  BaseDescription description)
        {
            if (_isPause) return;
            // Empty segments are dropped, so "Item..Wood" splits to ["Item", "Wood"] and shows the
            // popup for "Wood".
            string[] strings = obj.Name.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            string linkType = strings[0];
            switch (linkType)
            {
                // Station and Item need a second segment. Without it, as with any unknown prefix,
                // the click does nothing.
                case "Station" when strings.Length > 1:
                    ShowStationReciept(strings[1]);
                    break;
                case "Item" when strings.Length > 1:
                    ShowItemDescription(strings[1], obj, description);
                    break;
                case "Craft":
                    ShowItemInCraft(strings);
                    break;
            }
        }

        private void ShowStationReciept(string data)
        {
            // Scans the scene for station components and opens only the first whose Station equals
            // the ID. No match does nothing.
            UIStationComponent[] components = UnityEngine.Object.FindObjectsOfType<UIStationComponent>();
            foreach (UIStationComponent component in components.Where(component => component.Station.Equals(data)))
            {
                _openStation.Fire(component);
                return;
            }
        }

        private void ShowItemDescription(string key,
                                         BaseObjectDescription obj,
                                         BaseDescription description)
        {
            string itemName = _localization.Get(key, "Name", false);
            string itemDescription = _localization.Get(key, "Description", false);
            ((LinkDescription) description).Init(itemName,
                                                 itemDescription,
                                                 obj.transform);
            // Only this branch attaches a popup to the object; Station and Craft trigger other UI
            // instead.
            obj.Init(description.transform, description.Draw);
        }

        private void ShowItemInCraft(string[] data)
        {
            string thing = string.Empty;
            // The thing from the link, such as "Wood" in "Craft.Wood", is passed only after the
            // tutorial is done. Otherwise crafting opens with an empty string.
            if (EventQuestStarter.TutorialDone && data.Length != 1)
            {
                thing = data[1];
            }
            _hudControlsManager.OnCrafting(thing);
        }

        /// <summary>
        /// Pausing sets the flag that makes Show return early.
        /// </summary>
        private void OnPause(bool onPause)
        {
            _isPause = onPause;
        }
    }
}
