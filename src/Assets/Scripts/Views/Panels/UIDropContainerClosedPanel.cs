/*
 * Panel for a container that is still shut: it shows a header, an image and a cell display of the
 * storage, and wires two break buttons. Set builds the cells, Listen sets texts and callbacks, and
 * Refresh forwards one cell update by index to the display.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers;
using Containers.Models;
using DropContainers.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIDropContainerClosedPanel : AbstractPanel
    {
        [SerializeField] private Text _header;
        [SerializeField] private UIDropContainerDisplay _inventory;
        [SerializeField] private Survival.Widgets.UI.Button.UISimpleButton _onBreakVideo;
        [SerializeField] private Survival.Widgets.UI.Button.UISimpleButton _onBreakAxe;
        [SerializeField] private Image _image;

        public void Set(IStorage storage)
        {
            _inventory.Initialize(storage);
        }

        public void Listen(string header, Sprite sprite, Action onBreak, Action onBreakAxe)
        {
            _header.text = header;
            _image.sprite = sprite;
            _onBreakVideo.Listen(onBreak);
            _onBreakAxe.Listen(onBreakAxe);
            // The video break button is wired but hidden right after, so only the axe button shows
            // after Listen.
            _onBreakVideo.gameObject.SetActive(false);
        }
        
        public void SetVideoButtonVisible(bool visible)
        {
            _onBreakVideo.gameObject.SetActive(false);
        }

        /// <summary>
        /// The index is passed on unchanged, so it follows the display's Cells ordering.
        /// </summary>
        public void Refresh(int number, Cell cell, string name, Color color)
        {
            _inventory.Refresh(number, cell, name, color);
        }
    }
}
