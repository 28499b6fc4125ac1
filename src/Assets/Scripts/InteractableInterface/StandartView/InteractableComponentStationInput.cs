/*
 * Drives a tutorial pointer for a station input slot. Select looks up the source cell through the
 * interactable manager and shows the injected inventory selecter there. It then tweens the
 * selecter from that cell toward this object in a loop. When the cell's end-drag callback reports
 * this object, OnClick passes Path and ComponentUid to the callback set by Listen and drops the
 * cell subscription. Deselect stops the tween and hides the selecter. SetComponentUid must run
 * before Select, because Select reads ComponentUid.
 */
using System;
using DG.Tweening;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using InteractableInterface.Signals;
using Survival.Widgets.UI.Cells_Controllers;
using Zenject;
using UnityEngine;
 
namespace InteractableInterface.StandartView
{
    public class InteractableComponentStationInput : MonoBehaviour, IInteractableComponent
    {
        public string Uid;
        public string ComponentUid { get; private set; }

        [Inject] private UnregisterInteractable _unregister;
        [Inject] private InteractableSelecterInventory _selecter;

        [Inject] private InteractableManager _interactableManager;

        private UIDragItemCell _cell;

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
            // The lookup key is the uid with every "Input" removed, so "OreInput" looks up the
            // cell "Ore" under the same Path.
            var targetRect = _interactableManager.GetComponentTransform(Path, ComponentUid.Replace("Input",string.Empty));
            if (targetRect == null)
                return;

            _cell = targetRect.GetComponent<UIDragItemCell>();
            // The end-drag handler gets the object involved and counts as a click only when that
            // object is this component's GameObject.
            _cell.ListenEndDrag(null, o =>
            {
                if (gameObject == o)
                    OnClick();
            });
            _selecter.gameObject.SetActive(true);

            // Any running tween on the selecter is killed first, so repeated Select calls never
            // stack moves.
            _selecter.transform.DOKill();
            _selecter.transform.position = targetRect.position;
            // A two-second linear move whose completion calls Select again, snapping back to the
            // cell and restarting; the loop ends only when Deselect kills the tween.
            _selecter.transform.DOMove(transform.position, 2f).SetEase(Ease.Linear).OnComplete(Select);
        }

        public void Deselect()
        {
            Debug.Log("[InteractableComponentStationInput] Deselect");
            _selecter.transform.DOKill();
            _selecter.gameObject.SetActive(false);
        }

        public void SetComponentUid(string uid)
        {
            // Uid mirrors ComponentUid so both stay equal.
            ComponentUid = uid;
            Uid = ComponentUid;
        }

        public void OnClick()
        {
            // With no listener nothing happens and the cell subscription stays in place.
            if (_onPress == null)
                return;
            _onPress(Path, ComponentUid);
            // Unity's bool conversion is false for a null or destroyed cell.
            if (_cell)
            {
                _cell.UnlistenEndDrag();
            }
        }
    }
}
