/*
 * Update announcement window. Listen fills the view with a localized version label, header and
 * content carrying the app version, and records the open time; closing sends the
 * "window.look.Announce" event with the rounded seconds spent and fires OnBack. The more button
 * takes the first network id from a localized comma-separated list, finds the matching social
 * button URL, logs "social.click" and opens that URL.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using JetBrains.Annotations;
using Other;
using Survival.Components;
using static Survival.Map.SocialButton;
using Survival.Views;
using UnityEngine;

namespace Survival.Windows
{
    [UsedImplicitly]
    public class UpdatesAnnounceManager : AbstractWindowManager
    {
        private readonly UIUpdatesAnnounceView _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsManager _analytics;
        private readonly SocialButtonSettings _settings;
        private DateTime _openTime;

        public UpdatesAnnounceManager(UIUpdatesAnnounceView view, OnBack onBack, LocalizationManager localization, 
            AnalyticsManager analytics, SocialButtonSettings settings) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _analytics = analytics;
            _settings = settings;
        }

        public override void Listen()
        {
            var version = _localization.Get("GameOver", "Version", false);
            var header = _localization.Get("UpdatesAnnounce", "Header", false);
            // The localized content is a format string whose {0} receives Application.version.
            var content = string.Format(_localization.Get("UpdatesAnnounce", "Content", false), Application.version);

            _view.Set(version, header, content);
            _view.Listen(OnClose, OnMore);
            // Timing starts on Listen, so the reported time spans from listening to close.
            _openTime = DateTime.Now;
        }

        private void OnClose()
        {
            var spendTime = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);

            Dictionary<string, object> data = new Dictionary<string, object>
            {
                {"Time", spendTime}
            };

            _analytics.Event("window.look.Announce", data);
            
            _onBack.Fire();
        }

        private void OnMore()
        {
            Debug.Log("Survival.Windows----UpdatesAnnounceManager=========>   " + _view.name);

            var networks = _localization.Get("Social.Networks");
            // Empty entries are dropped, so "a,,b" yields two ids; the list needs at least one
            // entry, and the first id must match a configured social button.
            var socials = networks.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            
            // Only the first network is used; any others are ignored.
            var url = _settings.SocialButtons.Find(f => f.Id == socials[0]).Url;

            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { "url", url }
            };
            
            _analytics.Event("social.click", data);
            
            Application.OpenURL(url);
        }
    }
}
