/*
 * Backpack info window: a caller wires six button callbacks through Listen, then fills the level
 * and slot labels with SetText and chooses between the ok and extend buttons with InventoryFull.
 * The panel keeps no game state of its own, since every field is a serialized scene reference that
 * must be assigned in the prefab before these methods run.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIBackpackInfoPanel : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _dublons;
        [SerializeField] private UISimpleButton _extend;
        [SerializeField] private UISimpleButton _cancel;
        [SerializeField] private UISimpleButton _ok;
        [SerializeField] private UISimpleButton _video;
        [SerializeField] private Text _backpackLevel;
        [SerializeField] private Text _slots;
        [SerializeField] private Text _cost;

        public UIBackpackInfoPanel()
        {
        }
        

        /// <summary>
        /// Each callback goes to its matching button. SetAsLastSibling then moves the window after
        /// its siblings, and UGUI draws later children on top.
        /// </summary>
        public void Listen(Action onClose, Action onDublons,Action onCancel,Action onOk,Action onVideo,Action onExtend)
        {
            Debug.Log("Survival.Windows.Panels----UIBackpackInfoPanel.SetText========>  ");
            _close.Listen(onClose);
            _dublons.Listen(onDublons);
            _extend.Listen(onExtend);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
            _video.Listen(onVideo);
            transform.SetAsLastSibling();
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _dublons.Unlisten();
            _cancel.Unlisten();
            _ok.Unlisten();
        }

        /// <summary>
        /// The level and slot strings arrive already formatted and are copied into their labels as
        /// they are.
        /// </summary>
        public void SetText(string levels, string slots,int cost)
        {
            Debug.Log("Survival.Windows.Panels----UIBackpackInfoPanel.SetText========>  " + levels);
            _backpackLevel.text = levels;
            _slots.text = slots;
        }

        /// <summary>
        /// Exactly one of ok and extend is shown: true shows ok and hides extend, and false does
        /// the reverse. The video button is hidden in both cases.
        /// </summary>
        public void InventoryFull(bool isFull)
        {
            Debug.Log("Survival.Windows.Panels----UIBackpackInfoPanel.SetText========>  " + isFull);
            _ok.gameObject.SetActive(isFull);
            _extend.gameObject.SetActive(!isFull);
            _video.gameObject.SetActive(false);
        }
    }
}
