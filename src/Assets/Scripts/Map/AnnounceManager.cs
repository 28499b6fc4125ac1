/*
 * Holds the data service, statistics and a transition that opens the updates-announcement window.
 * MapManager calls Initialize only once the player's launch count has reached two.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Survival.Windows;
using Zenject;

namespace Survival.Map
{
    /// <summary>
    /// Менеджер анонса нового обновления
    /// </summary>
    public class AnnounceManager
    {
        private readonly IDataService _dataService;
        private readonly Transitions _transitions;
        private readonly Statistics.StatisticsManager _statistics;
        private readonly MapSignals.ZoomIn _zoomIn;
        private bool _anounceOpened;
        
        public AnnounceManager(IDataService dataService, Transitions transitions, Statistics.StatisticsManager statistics)
        {
            _dataService = dataService;
            _transitions = transitions;
            _statistics = statistics;
        }
        
        public void Initialize()
        {
        }
        private void Anounce()
        {
            _transitions.Announce.Fire();
        }

        /// <summary>
        /// Zenject constructs this holder. Its constructor asks the windows controller for an open
        /// signal bound to UpdatesAnnounceManager, and firing that signal opens the window.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<UpdatesAnnounceManager> Announce; 
            
            [Inject]
            public Transitions(WindowsController window)
            {
                Announce = window.Window<UpdatesAnnounceManager>();
            }
        }
    }
}
