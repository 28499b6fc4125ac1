/*
 * Connects the show and hide status signals to the matching methods on the HUD status bar. Listen
 * must run before Unlisten. Unlisten removes both handlers again and tolerates a Zenject error
 * only on the show handler.
 */
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class StatusManager
    {
        private readonly UIHudStatusBar _view;
        private readonly StatusSignals _status;
    
        /// <summary>
        /// The parameter named hide is the status bar view, not a hide flag.
        /// </summary>
        public StatusManager(UIHudStatusBar hide, StatusSignals status)
        {
            _view = hide;
            _status = status;
            
            Debug.Log("Survival.Windows.Panels----StatusManager=======>  "+_view.name);
        }

        public void Listen()
        {
            _status.Show.Listen(_view.ShowStatus);
            _status.Hide.Listen(_view.HideStatus);
        }
    
        public void Unlisten()
        {
           
            // Hide is removed first and outside the try, so a Zenject failure there still
            // propagates to the caller.
            _status.Hide.Unlisten(_view.HideStatus);
            // If removing the show handler throws a ZenjectException, the error is logged and
            // swallowed, and Unlisten returns normally.
            try
            {
                _status.Show.Unlisten(_view.ShowStatus);
            }
            catch (Zenject.ZenjectException e)
            {
                Debug.LogError("[StatusManage.Unlisten] Zenject Error Unlisten ShowStatus");
                Debug.LogError(e.Message);
            }
        }
    }
}
