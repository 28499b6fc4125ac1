/*
 * Lets a player skip training. When one of three listed quests starts, a yes/no popup appears.
 * Choosing no stores a stop flag and fires the quest step start signal for that quest at index 0.
 * The flag is loaded in the constructor, so once it is stored, no further popups appear.
 */
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Quests;
using Quests.Signals;
using Survival.Windows;

namespace DefaultNamespace.Survival.StopTraining
{
    public class StopTrainingManager
    {
        public class Transitions
        {
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> Popup; 
            
            public Transitions(WindowsController windows)
            {
                Popup = windows.Window<YesNoPopupManager, YesNoPopupManager.Data>();
            }
        }

        private const string SAVE_KEY = "save.stop.parameter";

        private readonly IDataService _dataService;

        private readonly Transitions _transitions;

        private readonly QuestSignals _questSignals;
        
        private bool _isStop;
        private string _isStartQuest;

        /// <summary>
        /// Quests whose start triggers the popup, matched by exact uid.
        /// </summary>
        private readonly string[] START_QUESTS =
        {
            "Quest18",
            "Quest30",
            "Quest39"
        };

        public StopTrainingManager(IDataService dataService, Transitions transitions, QuestSignals questSignals)
        {
            _dataService = dataService;
            _transitions = transitions;
            _questSignals = questSignals;
            
            Load();
        }

        public bool IsStop => _isStop;

        public void Start(Quest quest)
        {
            if (_isStop)
            {
                return;
            }

            if (quest == null)
            {
                return;
            }

            // Keeps the matched uid for OnNo; it is null when the quest is not listed.
            _isStartQuest = START_QUESTS.FirstOrDefault(x => x == quest.Uid);

            if (_isStartQuest == null)
            {
                return;
            }

            ShowWindow();
        }

        private void ShowWindow()
        {
            var data = new YesNoPopupManager.Data
            {
                Uid = "Training",
                OnYes = OnYes,
                OnNo = OnNo,
                GrayIcons = true,
            };
			
            _transitions.Popup.Fire(data);
        }

        private void OnNo()
        {
            // The flag is set first so that Start ignores any later quest, and it is written to
            // storage before the signal fires.
            _isStop = true;
            Save();

            _questSignals.QuestStepStart.Fire(_isStartQuest, 0);
        }

        private void OnYes()
        {
            //не делаем ничего,чтобы запустился стандартный квест с обучения
        }

        private void Load()
        {
            // A missing key reads as false, so training is offered by default.
            _isStop = _dataService.Has(SAVE_KEY)
                      && _dataService.GetBool(SAVE_KEY);
        }

        private void Save()
        {
            _dataService.SetBool(SAVE_KEY,_isStop);
            _dataService.Save();
        }
    }
}
