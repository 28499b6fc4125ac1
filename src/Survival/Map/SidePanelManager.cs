/*
 * Controller for the social side panel. It builds the panel with only the social networks the
 * localization lists. On a button click it logs an analytics event and opens the link. It also
 * passes attach, listen and ordering requests to the view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Acme.Gui.Interfaces;
using Acme.Analytics;
using Acme.Localization.Controllers;
using Zenject;
using Acme.Localization.Interfaces;
using Other;

namespace Survival.Map
{
    public class SidePanelManager : IPanel
    {
        private readonly SidePanel _view;
        private readonly AnalyticsManager _analytics;

        [Inject]
        public SidePanelManager(SidePanel view,
            SocialButtonSettings settings,
            AnalyticsManager analytics,
            ILocalization localization)
        {
            _view = view;
            _analytics = analytics;

            string socials = localization.Get("Social.Networks");

            // A plain substring test: a button is kept when its Id appears anywhere in the
            // localized string, so the Id beta matches alpha,beta.
            _view.Construct(settings.SocialButtons.Where((button) => { return socials.Contains(button.Id); } ).ToList());
        }

        public string Uid => "SidePanel";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }


        public void Listen()
        {
            _view.Listen(OnSocial);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public void AllowBack()
        {
            _view.SetBack(true);
        }

        public void DisallowBack()
        {
            _view.SetBack(false);
        }

        private void OnSocial(SocialButton.Settings settings)
        {
            var analytics = new Dictionary<string, object>
                        {
                            { "url", settings.Id },
                        };
            _analytics.Event("social.click", analytics);
            Application.OpenURL(settings.Url);
        }

        public void SetSubling(bool atFirst)
        {
            // In Unity UI the last sibling draws on top of its siblings and the first sibling
            // draws beneath them.
            if (atFirst)
            {
                _view.transform.SetAsFirstSibling();
            }
            else
            {
                _view.transform.SetAsLastSibling();
            }
        }
    }
}
