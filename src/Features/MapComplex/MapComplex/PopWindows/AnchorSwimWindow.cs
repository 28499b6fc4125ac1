/*
 * Popup for an anchor swim that shows a description, a timer and food and water costs against what
 * the player holds, with close and OK buttons. On Start it reparents itself under the HUD
 * controller. SetCost tints shortfalls red and greys the OK button's background when either
 * resource falls short.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Other.UISupport;
using Survival.GlobalMap.MapView.PopWindows;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GlobalMap.MapView.PopWindows
{
    public class AnchorSwimWindow : AbstractWindowPrefab
    {
        [SerializeField] private Text _description;
        [SerializeField] private Text _label;
        [SerializeField] private Text _time;
        [SerializeField] private Text _water;
        [SerializeField] private Text _food;
        [SerializeField] private GameObject _timeObjects;
        [SerializeField] private GameObject _costsObject;
        [SerializeField] private Image _buttonBack;
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISelectorButton _ok;
        
        private int _timerId;
        
        private void Start()
        {
            transform.parent = FindObjectOfType<Acme.Gui.UIHudController>().transform;
        }

        /// <summary>
        /// The close action goes both to the close button and to the base class's ListenClose; a
        /// button that is not assigned is skipped.
        /// </summary>
        public virtual void Listen(Action onClose, Action onOk)
        {
            if(_close != null)
            {
                _close.Listen(onClose);
                ListenClose(onClose);
            }

            if (_ok != null)
            {
                _ok.Listen(onOk);
            }
        }
        

        public override void Unlisten()
        {
            if(_close != null)
            {
                _close.Unlisten();
            }
            
            if (_ok != null)
            {
                _ok.Unlisten();
            }
        }

        /// <summary>
        /// Each resource shows as held/needed, with the held part red when short. For example,
        /// water 5 against playerWater 3 renders a red 3 followed by a smaller grey /5. The cost
        /// block is hidden only when both costs are zero.
        /// </summary>
        public void SetCost(int food, int water, int playerFood, int playerWater)
        {

            if (water > playerWater)
            {
                _water.text = "<color=#ff0000>" + playerWater + "</color>" +
                              "<size=18><color=#bdbdbd>/" + water + "</color></size>";
            }
            else
            {
                _water.text = playerWater + "<size=18><color=#bdbdbd>/" + water + "</color></size>";
            }

            if (food > playerFood)
            {
                _food.text = "<color=#ff0000>" + playerFood + "</color>" +
                              "<size=18><color=#bdbdbd>/" + food + "</color></size>";
            }
            else
            {
                _food.text = playerFood + "<size=18><color=#bdbdbd>/" + food + "</color></size>";
            }

            _costsObject.SetActive(!(food == 0 && water == 0));

            if (food > playerFood || water > playerWater)
            {
                _buttonBack.sprite = UIAtlases.GetSprite("GrayInactive2");
            }
            else
            {
                _buttonBack.sprite = UIAtlases.GetSprite("GreenButton");
            }
            
            
        }

        /// <summary>
        /// Splits seconds into hours, minutes and seconds; for example, 3725 gives 01:02:05. d2 is
        /// a minimum width, so 100 hours or more prints three digits. Zero or a negative value
        /// hides the timer.
        /// </summary>
        public void SetTime(int second)
        {
            if (second <= 0)
            {
                _timeObjects.Deactivate();
                return;
            }

            _timeObjects.Activate();
            
            int hour = second / 3600;
            int minute = (second % 3600) / 60;
            int seconds = (second % 60);

            _time.text = string.Format("{0:d2}:{1:d2}:{2:d2}",hour, minute, seconds);
        }

        public void SetDescriptions(string textHeader, string textLabel)
        {
            // ToUpper uses the current culture.
            _description.text = textHeader.ToUpper();
            _label.text = textLabel;
        }

        public void SetFlashButton(bool flash)
        {
            // Unity's overloaded == makes this == null true once the object is destroyed, so a
            // late call does nothing.
            if (this == null || gameObject == null || _ok == null) return;

            _ok.ShowSelect(flash);
        }
        

    }
}
