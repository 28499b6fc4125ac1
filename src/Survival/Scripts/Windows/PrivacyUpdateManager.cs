/*
 * Privacy-update window: the view's accept button stores the "IsPermissionShow" flag through the
 * data service, saves it and fires OnBack to leave the window, while the second button opens the
 * privacy page in the system browser. The nested Transitions class exposes an open signal for the
 * premium window, built from the windows controller.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using MainScreen;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    public class PrivacyUpdateManager : AbstractWindowManager
    {
        private readonly UIPrivacyUpdateView _view;
        private readonly IDataService _dataService;
        private readonly Transitions _transitions;
        private readonly WindowsController _windows;
        private readonly OnBack _onBack;

        private const string Link = "http://privacy.example/privacy.html";

        public PrivacyUpdateManager(UIPrivacyUpdateView view, OnBack onBack, IDataService dataService, Transitions transitions, WindowsController windows)
            : base(view)
        {
            Debug.Log("Survival.Windows---PrivacyUpdateManager=============>  " + view.name);

            _view = view;
            _dataService = dataService;
            _transitions = transitions;
            _windows = windows;
            _onBack = onBack;
        }

        public override void Listen()
        {
            // Callbacks are handed over in accept, then more-info order, so the view's own wiring
            // decides which button runs which action.
            _view.Listen(OnAccept, OnMore);
        }

        private void OnAccept()
        {
            Debug.Log("Survival.Windows---PrivacyUpdateManager.OnAccept=============>");
            
            // Save runs right after SetBool, so the flag is persisted before OnBack takes the
            // window away.
            _dataService.SetBool("IsPermissionShow", true);
            _dataService.Save();
            
            _onBack.Fire();
        }
        
        private void OnMore()
        {
            // Opens the page held in the Link constant through Unity's URL handler; nothing is
            // stored or closed.
            Application.OpenURL(Link);
        }

        // ReSharper disable once ClassNeverInstantiated.Global
        public class Transitions
        {
            public readonly OpenSignal<PremiumManager> Premium;

            public Transitions(WindowsController windows)
            {
                Premium = windows.Window<PremiumManager>();
            }
        }
    }
}
