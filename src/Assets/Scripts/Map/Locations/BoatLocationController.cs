/*
 * Fishing-boat location on the map. It forwards attach, detach, listening, position and active
 * state to the LocationView injected under the id "BoatIsland".
 */
using Survival.Views.UIPanels;
using Acme.Gui.Interfaces;
using Other;
using UnityEngine;
using Zenject;

namespace Survival.Map
{
    /// <summary>
    /// Локация лодки для рыбалки.
    /// </summary>
    public class BoatLocationController : ILocation,IPanel
    {
        private readonly LocationView _view;
       
        public BoatLocationController([Inject(Id = "BoatIsland")] LocationView view)
        {
            _view = view;
        }

        /// <summary>
        /// MarkerManager matches marker clicks and focus requests against this value.
        /// </summary>
        public string Uid => "BoatIsland";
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
            // The view calls OnButton when its button is pressed.
            _view.Listen(OnButton);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public Vector3 GetPosition()
        {
            return _view.GetPosition();
        }

        public void SetState(bool state)
        {
            _view.SetState(state);
        }

        public void OnButton()
        {
        }
    }
}
