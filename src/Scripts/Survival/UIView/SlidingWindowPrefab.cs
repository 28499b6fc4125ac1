/*
 * Base for popups that move under whichever HUD canvas the scene has before they show. Show runs
 * SetCurrentCanvas first and then the base Show. Subclasses must override Unlisten, because this
 * version throws.
 */
using System;
using Acme.Gui;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.GlobalMap.MapView.MapComplex;
using UnityEngine;

namespace Survival.Views.UIView
{
    public class SlidingWindowPrefab : AbstractWindowPrefab
    {
        public SlidingWindowPrefab()
        {
        }

        public override void Unlisten()
        {
            throw new Exception("Method Unlisten is not overriden!");
        }

        public override void Show(Action listen)
        {
            SetCurrentCanvas();
            base.Show(listen);
        }

        /// <summary>
        /// The scene search picks the parent. If the main HUD controller and the HUD panel both
        /// exist, or a global map view exists, the window goes under the main HUD controller when
        /// one is present. Only otherwise does it go under the map HUD interface. So a global map
        /// with no controller leaves the parent unchanged.
        /// </summary>
        private void SetCurrentCanvas()
        {
            if (gameObject == null)
                return;
            var mapCanvas = FindObjectOfType<UIHudInterface>();
            var mainInterfaceCanvas = FindObjectOfType<Acme.Gui.UIHudController>();
            var hudPanel = FindObjectOfType<HudPanelView>();
            var gloabalMapCanvas = FindObjectOfType<MapComplexView>();
            if (mainInterfaceCanvas && hudPanel || gloabalMapCanvas)
            {
                if(mainInterfaceCanvas)
                    transform.SetParent(mainInterfaceCanvas.transform);
            }
            else if (mapCanvas)
            {
                transform.SetParent(mapCanvas.transform);
            }

            // The offsets push the rect edges 100 units past the anchors on the left and right and
            // 50 units on the top and bottom. SetAsLastSibling then draws the window on top.
            var rect = GetComponent<RectTransform>();
            rect.offsetMax= new Vector2(100, 50);
            rect.offsetMin = new Vector2(-100, -50);
            transform.SetAsLastSibling();
        }
    }
}
