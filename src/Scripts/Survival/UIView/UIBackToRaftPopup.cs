/*
 * Confirmation popup for returning to the raft. On Start it moves under the scene's HUD
 * controller, and SetCount shows a count against a maximum. Listen wires close, cancel and ok, and
 * the close callback is also registered through the base ListenClose hook.
 */
using System;
using Acme.Gui;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIBackToRaftPopup : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _cancel;
        [SerializeField] private GameObject _labels;
        [SerializeField] private UISimpleButton _ok;
        [SerializeField] private Text _countObjects;

        public UIBackToRaftPopup()
        {
        }

        private void Start()
        {
            // Throws NullReferenceException if the scene has no UIHudController. Assigning parent
            // directly keeps the world position, the same as SetParent's default.
            transform.parent = FindObjectOfType<UIHudController>().transform;
        }

        /// <summary>
        /// The labels appear only when max is positive. A negative count is shown as 0, so count -1
        /// with max 5 gives "0/5", while count 3 gives "3/5".
        /// </summary>
        public void SetCount(int count, int max)
        {
            _labels.SetActive(max > 0);
            if (count >= 0)
            {
                _countObjects.text = count + "/" + max;
            }
            else
            {
                _countObjects.text = "0/" + max;
            }
        }

        public void Listen(Action onClose, Action onCancel, Action onOk)
        {
            _close.Listen(onClose);
            ListenClose(onClose);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
            
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _cancel.Unlisten();
            _ok.Unlisten();
        }
    }
}
