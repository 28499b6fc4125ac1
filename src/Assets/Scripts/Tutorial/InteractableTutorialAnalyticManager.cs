/*
 * Records which highlighted tutorial elements the player has clicked and reports the first click
 * on each to analytics as "<name>.<step>". Each started tutorial is flattened into a list of Step
 * entries saved under its own key, next to an index list of tutorial names. Load rebuilds both at
 * construction and makes the last name current. Clicks arrive through the ComponentClicked
 * observer; each click marks the first unfinished matching step and saves that tutorial.
 */
using System.Collections.Generic;
using System.Linq;
using Quests;
using UnityEngine;

namespace InteractableTutorial
{
    public class InteractableTutorialAnalyticManager
    {
        private const string _dataKey = "Interactable.Tutorial.Analytic";

        private readonly Acme.Analytics.AnalyticsManager _analyticsManager;
        private readonly Acme.Cloud.DataService.Interfaces.IDataService _dataService;
        private readonly Observer.ObserverManager _observerManager;
        private readonly Acme.AbTest.AbTestManager _abTest;
        private readonly Adrvertise.AnalyticsRaft _analyticsRaft;

        /// <summary>
        /// Step lists per tutorial name. Every key here is also in _stepsSaved, but a name can sit
        /// in _stepsSaved without an entry here if its data did not load.
        /// </summary>
        private Dictionary<string, List<Step>> _data = new Dictionary<string, List<Step>>();
        
        /// <summary>
        /// Names of started tutorials in start order. The last one becomes current on load.
        /// </summary>
        private List<string> _stepsSaved;
        private string _current;

        private Observer.Interfaces.IObserverLite<InteractableInterface.Select> _componentClicked;
        
        public InteractableTutorialAnalyticManager(
            Acme.Analytics.AnalyticsManager analyticsManager, 
            Acme.Cloud.DataService.Interfaces.IDataService dataService, 
            Observer.ObserverManager observerManager,
            Acme.AbTest.AbTestManager abTest,           
            Adrvertise.AnalyticsRaft analyticsRaft
        )
        {
            _analyticsManager = analyticsManager;
            _dataService = dataService;
            _observerManager = observerManager;
            _abTest = abTest;
            _analyticsRaft = analyticsRaft;
            
            _componentClicked = _observerManager.GetObserver<InteractableInterface.Select>("ComponentClicked");
            // Listens to the same ComponentClicked observer that the step manager uses,
            // independently of it.
            _componentClicked.Update += OnComponentClicked;
            
            Load();
        }

        public void Dispose()
        {
            Save();
        }
        
        private void Save()
        {
            // Nothing is written before Load has run.
            if (_stepsSaved == null)
            {
                return;
            }
            
            _dataService.SetObject(_dataKey, new Loaded<string>{ List = _stepsSaved });

            foreach (var item in _data)
            {
                _dataService.SetObject(ToKey(item.Key), new Loaded<Step>{ List = item.Value});
            }
        }

        private void SaveStep(string name)
        {
            // Rewrites both the name index and this one tutorial's list, so progress is stored
            // even without Dispose.
            _dataService.SetObject(_dataKey, new Loaded<string>{ List = _stepsSaved });
            _dataService.SetObject(ToKey(name), new Loaded<Step>{ List = _data[name] });
        }
        
        private void Load()
        {
            var loadedStep = _dataService.GetObject<Loaded<string>>(_dataKey);
            
            // A missing index starts an empty list, which StartTutorialSteps then extends.
            _stepsSaved = loadedStep != null ? loadedStep.List : new List<string>();

            foreach (var item in _stepsSaved)
            {
                var loaded = _dataService.GetObject<Loaded<Step>>(ToKey(item));
                
                if (loaded != null)
                {
                    _data.Add(item, loaded.List);
                }
                else
                {
                    // Names whose step list is missing stay in the index but get no _data entry,
                    // so clicks for them are not reported.
                    Debug.Log(item);
                }
            }

            if (_data.Count == 0)
            {
                return;
            }
            
            // _current is the last indexed name, which may be one whose data did not load.
            _current = _stepsSaved[_stepsSaved.Count - 1];
        }

        public void Clear()
        {
            foreach (var item in _stepsSaved)
            {
                _dataService.Delete(ToKey(item));
            }
            
            _dataService.Delete(_dataKey);
        }

        public void StartTutorialSteps(string name, List<SelectSteps> list)
        {                        
            // A name already in the index is ignored, so starting a tutorial again keeps its
            // recorded progress.
            if (_stepsSaved.Contains(name))
            {
                return;    
            }
            
            _current = name;
            
            _data.Add(name, GetSteps(list));
            _stepsSaved.Add(name);
            
            SaveStep(name);
        }

        private void OnComponentClicked(InteractableInterface.Select select)
        {
            if (string.IsNullOrEmpty(_current))
            {
                return;
            }
            
            if (!_data.TryGetValue(_current, out var list))
            {
                return;
            }

            // Only the first matching step not yet done counts. An element listed twice is
            // therefore reported once per occurrence.
            var index = list.FindIndex(f => f.Equals(select) && !f.D);
            
            if (index == -1)
            {
                return;
            }
            
            list[index].D = true;

            var name = NameToAnalytic(_current);
            // Step numbers are shifted by two and zero-padded: index 0 reports "02", and index 8
            // reports "10".
            var step = StepToAnalytic(index);
            
            _analyticsRaft.OnTutorialStep(name + "." + step);
            
            SaveStep(_current);
        }
        
        /// <summary>
        /// Flattens every group's MainSteps in order. SupportSteps are not included, so list
        /// indexes count main steps only.
        /// </summary>
        private List<Step> GetSteps(List<SelectSteps> list) => list
            .SelectMany(
                step => step.MainSteps,
                (step, mainStep) => new Step(mainStep)
            ).ToList();

        private string ToKey(string name)
        {
            return _dataKey + "." + name;
        }

        private string NameToAnalytic(string name)
        {
            // Removes every occurrence of "Tutorial"; for example, "CraftTutorial" becomes
            // "Craft".
            return name.Replace("Tutorial", string.Empty);
        }
        
        private string StepToAnalytic(int index)
        {
            index += 2;
            
            return index >= 10 ? index.ToString() : "0" + index;
        }
        
        /// <summary>
        /// Serializable wrapper that lets a list be stored as one object through the data service.
        /// </summary>
        [System.Serializable]
        private class Loaded<T>
        {
            public List<T> List = new List<T>();
        }
        
        private class CurrentSteps
        {
            public string Name;
            public List<Step> List;
        }
        
        /// <summary>
        /// Stored form of one main step: P holds the path, C the component uid, and D whether its
        /// click was already reported.
        /// </summary>
        [System.Serializable]
        private class Step
        {
            public string P;
            public string C;
            
            public bool D;

            public Step( InteractableInterface.Select select )
            {
                P = select.Path;
                C = select.ComponentUid;

                D = false;
            }

            /// <summary>
            /// Compares against a Select rather than another Step. Any other argument fails the
            /// cast and throws.
            /// </summary>
            public override bool Equals(object obj)
            {
                return  P == ((InteractableInterface.Select)obj).Path &&
                        C == ((InteractableInterface.Select)obj).ComponentUid;
            }
        }
    }
}
