/*
 * Lists the contents of the closed drop container that was current when the panel was attached.
 * The player can open it either by having an axe or by watching a video. Both routes end in Open,
 * which switches the backpack window to the panel with uid DropContainer, but only while the
 * captured container is still the current one. Without an axe in the belt or the backpack, an
 * alert is shown instead; the code here only looks the axe up.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Containers.Controllers;
using DefaultNamespace;
using DropContainers.Models;
using Other.UISupport;
using Survival.Views.UIPanels;
using Things.Enums;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    // The backpack panel of a closed drop container: it shows what lies inside; breaking it open with an axe from
    // the belt or the backpack, or for a video, turns the window into the open container's panel.
    public class DropContainerManagerClosed : IBackpack
    {
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<AlertPopupManager, string> Alert;

            public Transitions(WindowsController window)
            {
                Backpack = window.Window<BackpackManager, string>();
                Alert = window.Window<AlertPopupManager, string>();
            }
        }

        private const string Icon = "icon_box";

        private readonly UIDropContainerClosedPanel _view;
        private readonly global::DropContainers.DropContainerManager _containers;
        private readonly LocalizationManager _localization;
        private readonly AdvertiseShow _advertise;
        /// <summary>
        /// The belt and the backpack are told apart by injection id; an axe in either one is
        /// enough.
        /// </summary>
        private readonly StackContainer _belt;
        private readonly StackContainer _backpack;
        private readonly Transitions _transitions;

        private Container _container;

        public DropContainerManagerClosed(UIDropContainerClosedPanel view,
            global::DropContainers.DropContainerManager containers, LocalizationManager localization,
            AdvertiseShow advertise, [Inject(Id = "Belt")] StackContainer belt,
            [Inject(Id = "Backpack")] StackContainer backpack, Transitions transitions)
        {
            _view = view;
            _containers = containers;
            _localization = localization;
            _advertise = advertise;
            _belt = belt;
            _backpack = backpack;
            _transitions = transitions;
        }

        public string Uid => "DropContainerClosed";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _container = _containers.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            if (_container == null)
            {
                return;
            }

            var storage = _container.ItemsToDrop;
            _view.Set(storage);
            // Every cell gets a name to display; an empty cell gets an empty string and skips the
            // localization lookup.
            for (var i = 0; i < storage.Cells.Length; i++)
            {
                var thing = storage.Cells[i].Thing;
                var name = thing == null ? string.Empty : _localization.Get(thing.Uid.Uid, "Name");
                _view.Refresh(i, storage.Cells[i], name, Color.white);
            }

            _view.Listen(_localization.Get(_container.Uid, "Name"), UISupport.GetSprite(Icon), OnBreakVideo, OnBreakAxe);
            // The video button is shown only if a video is ready at the moment Listen runs.
            _view.SetVideoButtonVisible(_advertise.IsVideoReady());
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnBreakAxe()
        {
            if (_belt.GetFirstItem(ThingUse.Axe) == null && _backpack.GetFirstItem(ThingUse.Axe) == null)
            {
                _transitions.Alert.Fire("NeedAxe");
                return;
            }

            Open();
        }

        private void OnBreakVideo()
        {
            _advertise.ShowVideo("container.break", result =>
            {
                if (result == Result.Success)
                {
                    Open();
                }
            });
        }

        private void Open()
        {
            // If the current container changed after Attach, for instance while the video played,
            // nothing opens.
            if (_container != null && _container == _containers.Current)
            {
                // Reopens the backpack window on the panel with uid DropContainer, whose Attach
                // reads the same Current container.
                _transitions.Backpack.Fire("DropContainer");
            }
        }
    }
}
