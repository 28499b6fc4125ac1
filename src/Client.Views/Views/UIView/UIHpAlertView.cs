/*
 * Low-health alert window showing an HP number. Close, ok and the window's own close all call
 * onClose, while the canopy button calls onInventory. ShowButton keeps exactly one of the canopy
 * and ok buttons visible.
 */
using System;
using Acme.Gui.Abstractions;
using Things.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIHpAlertView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _canopy;
        [SerializeField] private UISimpleButton _ok;
        [SerializeField] private Text _hpText;

        public void Listen(Action onClose, Action onInventory)
        {
            _close.Listen(onClose);
            _ok.Listen(onClose);
            ListenClose(onClose);
            _canopy.Listen(onInventory);
        }

        public override void Unlisten()
        {
            _ok.Unlisten();
            _close.Unlisten();
            _canopy.Unlisten();
        }

        public void SetHp(int count)
        {
            _hpText.text = count.ToString();
        }


        public void ShowButton(bool canopyShow)
        {
            // true shows only the canopy button, false shows only ok.
            _canopy.gameObject.SetActive(canopyShow);
            _ok.gameObject.SetActive(!canopyShow);
        }
    }
}
