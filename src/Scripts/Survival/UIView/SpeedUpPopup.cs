/*
 * Speed-up offer popup with video, dublon and close buttons. Set writes the video label and then
 * branches on the dublon cost. A cost of zero shows the free label and hides the price and the
 * dublon icon. A nonzero cost shows the price, hides the video button, sets the description to a
 * fixed string and disables both localization components on that text.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Acme.Localization.Components;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class SpeedUpPopup : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _video;
        [SerializeField] private UISimpleButton _dublons;
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private Text _videoSpeedUp;
        [SerializeField] private Text _dudlonsCost;
        [SerializeField] private Text _free;
        [SerializeField] private Image _dublon;
        [SerializeField] private Text _description;

        public SpeedUpPopup()
        {
        }

        /// <summary>
        /// For example, a cost of 0 leaves the description and the video button as they were, while
        /// a cost of 30 shows "30" next to the dublon icon.
        /// </summary>
        public void Set(string videoSpeedUp, int dublonsCost, string description)
        {
            _videoSpeedUp.text = videoSpeedUp;
            if (dublonsCost == 0)
            {
                _free.Activate();
                _dudlonsCost.Deactivate();
                _dublon.Deactivate();
            }
            else
            {
               description = "你可以加快项目的制作";
               _description.text = description;
                _free.Deactivate();
                _dudlonsCost.Activate();
                _dublon.Activate();
                _dudlonsCost.text = dublonsCost.ToString();
                _video.gameObject.SetActive(false);
                // Both localization components must be on the description object. If one is
                // missing, GetComponent returns null and setting enabled throws.
                _description.GetComponent<UiTextLocalization>().enabled = false;
                _description.GetComponent<TextLocalization>().enabled = false;
            }
        }

        public void ShowVideoButton(bool show)
        {
            _video.gameObject.SetActive(false);
        }

        public void Listen(Action onVideo, Action onDublons, Action onClose)
        {
            _video.Listen(onVideo);
            _dublons.Listen(onDublons);
            _close.Listen(onClose);
        }

        public override void Unlisten()
        {
            _video.Unlisten();
            _dublons.Unlisten();
            _close.Unlisten();
        }

        /// <summary>
        /// Applies the same fixed description, hidden video button and disabled localization as the
        /// nonzero-cost branch of Set, without touching the price labels.
        /// </summary>
        public void SetDes(string description)
        {
            description = "你可以加快项目的制作";
            _description.text = description;
            _video.gameObject.SetActive(false);
            _description.GetComponent<UiTextLocalization>().enabled = false;
            _description.GetComponent<TextLocalization>().enabled = false;
        }
    }
}
