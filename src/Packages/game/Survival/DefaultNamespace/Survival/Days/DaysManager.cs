/*
 * Counts in-game days on a HUD panel. Each Step turns the sun images to the sun's state. When that
 * state falls below the previous step's value, the step counts as a new day: the counter goes up,
 * is saved and is shown. Attach loads the count from the data service, starting at 1 if none is
 * stored.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Interfaces;
using Other;
using Spreadsheets.Stepables;
using UnityEngine;

namespace DefaultNamespace.Survival.Days {
    public class DaysManager : global::Survival.IHud, IStepable, IPanel {
        public const string SAVE_KEY = "days.in.game";
        
        private readonly DaysView _panel;
        private readonly Sun _sun;
        private readonly IDataService _dataService;
        
        private float _lastState;
        private int _day;

        public DaysManager(
            DaysView panel, 
            Sun sun, 
            IDataService dataService
        ) {
            _panel = panel;
            _sun = sun;
            _dataService = dataService;
        }

        public string Uid => "Days";

        public void Attach(Transform parent) {
            _panel.Attach(parent);
            _panel.transform.SetAsLastSibling();
            Load();
            _panel.SetDays(_day);
        }

        public void Detach() {
            _panel.Detach();
        }

        public void Listen() {
        }

        public void Unlisten() {
        }

        public bool IsPaused { get; private set; }

        public void Step() {
            _panel.RotateSun(_sun.State);
            // A drop marks the sun's cycle wrapping around: 0.98 followed by 0.02 adds a day.
            // _lastState starts at 0, so the first step does not add one.
            if (_lastState > _sun.State) {
                _day++;
                Save();
                _panel.SetDays(_day);
            }

            _lastState = _sun.State;
        }

        private void Load() {
            _day = _dataService.GetInt(SAVE_KEY, 1);
        }

        private void Save() {
            _dataService.SetInt(SAVE_KEY, _day);
            _dataService.Save();
        }
    }
}
