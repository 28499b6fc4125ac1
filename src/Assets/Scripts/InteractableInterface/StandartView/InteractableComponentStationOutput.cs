/*
 * Points at a station output slot. Select finds the cell under Path with the unchanged
 * ComponentUid and subscribes once to the cell's set callback. It parks the inventory selecter on
 * that cell with the finger image hidden and does not tween it. When the cell reports a set,
 * OnClick forwards Path and ComponentUid to the callback from Listen, and the handler removes
 * itself. Deselect re-enables the finger and hides the selecter.
 */
using System;
using DG.Tweening;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using InteractableInterface.Signals;
using Survival.Widgets.UI.Cells_Controllers;
using Survival.Windows.Panels;
using Zenject;
using UnityEngine;
 
namespace InteractableInterface.StandartView
{
    public class InteractableComponentStationOutput : MonoBehaviour, IInteractableComponent
    {
        private Transform _parent;
        public string Uid;
        public string ComponentUid { get; private set; }

        [Inject] private UnregisterInteractable _unregister;
        [Inject] private InteractableSelecterInventory _selecter;

        [Inject] private InteractableManager _interactableManager;
        [Inject] private ManufactureManager _manufactureManager;

        private Action<string, string> _onPress;

        public string Path { get; set; }

        public bool IsCustomizedSelect => true;

        public InteractableViewType Type => InteractableViewType.Square;

        public InteractableHandForcedDirection ForcedDirection => InteractableHandForcedDirection.None;

        public bool ParentUp { get; }

        public bool WithShadow
        {
            get => false;
            set { }
        }

        public bool IsSelected { get; set; }
        public void Listen(Action<string, string> onPress)
        {
            _onPress = onPress;
        }

        public void Unlisten()
        {
            _onPress = null;
        }

        public void Select()
        {
            var targetRect = _interactableManager.GetComponentTransform(Path, ComponentUid);
            if (targetRect == null)
                return;
            var cell = targetRect.GetComponent<UIDragItemCell>();
            
            // This handler runs once: it clicks and then unsubscribes, so later sets are ignored
            // until Select runs again.
            cell.ListenSet(()=>
            {
                OnClick();
                cell.UnlistenSet();
            });

            _selecter.gameObject.SetActive(true);
            _selecter.transform.position = targetRect.position;
            
            // The finger stays hidden only while selected; Deselect turns it back on for the next
            // user of the selecter.
            _selecter.Finger.enabled = false;
        }

        public void Deselect()
        {
            Debug.Log("[InteractableComponentStationOutput] Deselect");
            _selecter.Finger.enabled = true;
            _selecter.gameObject.SetActive(false);
        }

        public void SetComponentUid(string uid)
        {
            ComponentUid = uid;
            Uid = ComponentUid;
        }

        public void OnClick()
        {
            // Without a registered listener the click is silently dropped.
            if (_onPress != null)
                _onPress(Path, ComponentUid);
        }
    }
}
