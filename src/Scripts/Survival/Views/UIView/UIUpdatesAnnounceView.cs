/*
 * Update-announcement window showing a version line, a header and a TextMeshPro body. Listen binds
 * the close and more buttons, with the back callback also passed to ListenClose.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    public class UIUpdatesAnnounceView : AbstractWindowPrefab
    {
        [SerializeField]
        private Text _version;
        [SerializeField]
        private Text _header;
        [SerializeField]
        private TMP_Text _text;
        [SerializeField]
        private UISimpleButton _close;
        [SerializeField]
        private UISimpleButton _more;

        public void Listen (Action onBack, Action onMore) {
            _more.Listen(onMore);
            _close.Listen(onBack);
            ListenClose (onBack);
        }

        public override void Unlisten () {
            _more.Unlisten();
            _close.Unlisten();
        }

        public void Set (string version, string header, string text) {
            // version is used as a format string with Application.version as {0}. For "v{0}", the
            // label reads "v" followed by the app's version.
            _version.text = String.Format(version, Application.version);
            _header.text = header;
            _text.text = text;
        }
    }
}
