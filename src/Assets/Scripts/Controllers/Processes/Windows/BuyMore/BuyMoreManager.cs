/*
 * Runs the buy-more-slots popup by connecting its view to ProcessesManager. Listen fills the view
 * with each timer's duration and cost, then binds clicks by timer index. A free timer (cost 0)
 * plays a rewarded video first and buys the slot only once the video completes. A paid timer goes
 * straight to BuyProcess. The clicked index is kept in a field because the video callback receives
 * only the result.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DefaultNamespace;
using UnityEngine;

namespace Survival.Controllers.Processes.Windows.BuyMore
{
    public class BuyMoreManager: AbstractWindowManager, IPopUp
    {
        private readonly BuyMoreView _view;
        private readonly ProcessesManager _processesManager;
        private readonly OnBack _back;
        private readonly AdvertiseShow _advertise;

        /// <summary>
        /// Holds the clicked index while the video plays, so OnCompleteVideo buys the same timer
        /// that was clicked.
        /// </summary>
        private int _advertiseIndex;

        public BuyMoreManager(BuyMoreView view, ProcessesManager processesManager, OnBack back, AdvertiseShow advertise)
            : base(view)
        {
            _view = view;
            _processesManager = processesManager;
            _back = back;
            _advertise = advertise;
        }

        public override void Listen()
        {
            _view.SetTimers(_processesManager.GetTimesInTimers());
            _view.Listen(OnClick , OnClose, _processesManager.GetCostsInTimers());
        }

        private void OnClose()
        {
            _back.Fire();
        }

        private void OnClick(int index)
        {
            Debug.Log("Survival.Controllers.Processes.Windows.BuyMore----BuyMoreManager.Click "+index +" _view name  " + _view.name);
            // A cost of 0 marks a video-unlocked timer. Any other cost is charged in dublons by
            // BuyProcess, which also fires back on success.
            if (_processesManager.GetTimer(index).Cost == 0)
            {
                _advertiseIndex = index;
                _advertise.ShowVideo("addprocess", OnCompleteVideo);
            }
            else
                _processesManager.BuyProcess(index);
        }

        private void OnCompleteVideo(Advertising.Enums.Result result)
        {
            // Skipped or failed videos grant nothing, and the popup stays open.
            if (result != Advertising.Enums.Result.Completed)
                return;

            _processesManager.BuyProcess(_advertiseIndex);
            OnClose();
        }
    }
}
