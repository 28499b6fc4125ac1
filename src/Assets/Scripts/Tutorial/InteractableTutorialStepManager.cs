/*
 * Walks the player through tutorial groups by highlighting components in InteractableManager. A
 * SelectSteps group highlights all its support steps plus one main step at a time. Clicking the
 * highlighted element moves to the next main step, then to the next group, and after the last
 * group the tutorial is dropped. Selecting or clicking another listed element moves the single
 * moving highlight to it. The group list and current index are saved once Load has run, and
 * Initialize re-selects the saved group.
 */
using System.Collections.Generic;
using Quests;
using UnityEngine;

namespace InteractableTutorial
{
    public class InteractableTutorialStepManager
    {
        private const string _saveKey = "Interactable.Tutorial";

        private readonly InteractableInterface.InteractableManager _interactableManager;
        private readonly Observer.ObserverManager _observerManager;
        
        private readonly Acme.Cloud.DataService.Interfaces.IDataService _dataService;

        /// <summary>
        /// Active tutorial groups. Null means no tutorial is running, and every handler returns
        /// early.
        /// </summary>
        private List<SelectSteps> _selectSteps;
        /// <summary>
        /// Group currently registered with InteractableManager. UnregisterStep uses it to remove
        /// that group's highlights.
        /// </summary>
        private SelectSteps _now;
        /// <summary>
        /// Element holding the moving highlight. Clicks on exactly this path and uid advance the
        /// tutorial.
        /// </summary>
        private string _nowComponentUid;
        private string _nowPath;
        
        private Observer.Interfaces.IObserverLite<InteractableInterface.Select> _componentSelect;
        private Observer.Interfaces.IObserverLite<InteractableInterface.Select> _componentClicked;

        /// <summary>
        /// Stays false until Load or Clear, so Save cannot overwrite stored progress before it has
        /// been read.
        /// </summary>
        private bool _loaded;
        
        /// <summary>
        /// -1 means no active group, and Initialize then restores nothing.
        /// </summary>
        private int _currentStepIndex = -1; 

        public InteractableTutorialStepManager(
            InteractableInterface.InteractableManager interactableManager,
            Observer.ObserverManager observerManager,
            Acme.Cloud.DataService.Interfaces.IDataService dataService
        )
        {
            _interactableManager = interactableManager;
            _observerManager = observerManager;
            
            _dataService = dataService;
            
            _componentSelect = _observerManager.GetObserver<InteractableInterface.Select>("ComponentSelect");
            _componentClicked = _observerManager.GetObserver<InteractableInterface.Select>("ComponentClicked");
            
            _componentSelect.Update += OnSelectElement;
            _componentClicked.Update += OnClickElement;
        }
        
        public void Save()
        {
            if(!_loaded)
            {
                return;
            }
            
            _dataService.SetObject(_saveKey, new Saved { I = _currentStepIndex, L = _selectSteps });
        }
        
        public void Load()
        {
            var savedData = _dataService.GetObject<Saved>(_saveKey);

            if (savedData != null)
            {
                _selectSteps = savedData.L;
                _currentStepIndex = savedData.I;
            }

            _loaded = true;
        }

        /// <summary>
        /// Restores the highlight for the index read by Load. This relies on _selectSteps having
        /// been loaded with it.
        /// </summary>
        public void Initialize()
        {
            if (_currentStepIndex == -1)
            {
                return;
            }
            
            SelectStepByIndex(_currentStepIndex);
        }

        public void Clear()
        {
            _dataService.Delete(_saveKey);
            // Marking the state as loaded lets later saves write fresh progress to the deleted
            // key.
            _loaded = true;
        }
        
        private void OnClickElement(InteractableInterface.Select select)
        {
            if (_selectSteps == null)
            {
                return;
            }
            
            if (string.IsNullOrEmpty(_nowPath) || string.IsNullOrEmpty(_nowComponentUid))
            {
                return;    
            }
            
            if (_nowPath == select.Path && _nowComponentUid == select.ComponentUid)
            {
                // If the current element is a support step, FindIndex returns -1 and the next
                // index is 0. The click then moves the highlight to the first main step.
                var index = _now.MainSteps.FindIndex(f => f.Path == select.Path && f.ComponentUid == select.ComponentUid);
                var nexIndex = index + 1;

                // With main steps A and B, clicking A moves the highlight to B; clicking B falls
                // through to the next group.
                if (nexIndex < _now.MainSteps.Count)
                {
                    _interactableManager.RemoveSelectComponent(_nowPath, _nowComponentUid);
                    
                    var next = _now.MainSteps[nexIndex];
                    _interactableManager.AddSelectComponent(next.Path, next.ComponentUid);
                    
                    SetNow(next.Path, next.ComponentUid);
                    
                    _interactableManager.Update();
                    return;
                }

                // IndexOf finds the group by the same instance that was registered from
                // _selectSteps.
                var o1 = _selectSteps.IndexOf(_now);
                var n1 = o1 + 1;
                
                if (n1 < _selectSteps.Count)
                {
                    SelectStepByIndex(n1);
                    return;
                }

                // The last step of the last group ends the tutorial and saves the cleared state.
                DropSelectSteps();
            }
            else
            {
                // A click on a different element may move the highlight to a listed element with
                // that path.
                GoToStepByPath(select.Path, select.ComponentUid);
            }
        }

        private void SelectStepByIndex(int index)
        {
            _currentStepIndex = index;
            
            // The old group's highlights are removed before the new group's are added, so two
            // groups are never highlighted together.
            UnregisterStep();
            
            // An index past the list, or a null group, logs an error and leaves nothing
            // highlighted, and nothing is saved.
            if(_selectSteps == null || _currentStepIndex >= _selectSteps.Count || _selectSteps[_currentStepIndex] == null)
            {
                Debug.LogError("SelectStepByIndex => _selectSteps[_currentStepIndex] = null!");
                return;
            }
            
            RegisterStep(_selectSteps[_currentStepIndex]);
                        
            _interactableManager.Update();
            
            // Saves only after Load; before that, the new index exists only in memory.
            Save();
        }

        private void OnSelectElement(InteractableInterface.Select select)
        {
            if (_selectSteps == null)
            {
                return;
            }
            
            if (string.IsNullOrEmpty(_nowPath) || string.IsNullOrEmpty(_nowComponentUid))
            {
                return;    
            }
            
            if (_nowPath != select.Path && _nowComponentUid != select.ComponentUid)
            {
                GoToStepByPath(select.Path, select.ComponentUid);
            }
        }
        
        public void SetSelectSteps(string name, List<SelectSteps> obj)
        {
            // A null or empty list ends any running tutorial instead of starting one.
            if (obj != null && obj.Count > 0)
            {
                _selectSteps = obj;
                SelectStepByIndex(0);
            }
            else
            {
                DropSelectSteps();
            }
        }

        /// <summary>
        /// Every support step is highlighted at once, but only the first main step. Later main
        /// steps are added one at a time as clicks advance.
        /// </summary>
        private void RegisterStep(SelectSteps steps)
        {
            if (steps.SupportSteps != null)
            {
                foreach (var step in steps.SupportSteps)
                {
                    _interactableManager.AddSelectComponent(step.Path, step.ComponentUid);
                }    
            }
            
            if (steps.MainSteps != null && steps.MainSteps.Count > 0)
            {
                _interactableManager.AddSelectComponent(steps.MainSteps[0].Path, steps.MainSteps[0].ComponentUid);
                SetNow(steps.MainSteps[0].Path, steps.MainSteps[0].ComponentUid);
            }

            _now = steps;
        }

        /// <summary>
        /// Removes highlights, forgets the groups and, once loaded, saves index -1 with a null
        /// list, so Initialize restores nothing next time.
        /// </summary>
        public void DropSelectSteps()
        {
            UnregisterStep();
            _selectSteps = null;
            _currentStepIndex = -1;
            Save();
        }

        /// <summary>
        /// Removes the highlight of every support and main step of the current group, not only the
        /// visible one. Does nothing when there is no group.
        /// </summary>
        private void UnregisterStep()
        {
            if (_now == null)
            {
                return;
            }
            
            if (_now.SupportSteps != null)
            {
                foreach (var step in _now.SupportSteps)
                {
                    _interactableManager.RemoveSelectComponent(step.Path, step.ComponentUid);
                }
            }
            
            if (_now.MainSteps != null)
            {
                foreach (var step in _now.MainSteps)
                {
                    _interactableManager.RemoveSelectComponent(step.Path, step.ComponentUid);
                }
            }
        
            _now = null;
        }

        /// <summary>
        /// Matches by path, first among main steps and then among support steps; the component uid
        /// only decides whether the match is already the target. For example, a click on a listed
        /// main path with another uid moves the highlight to that main step.
        /// </summary>
        private void GoToStepByPath(string path, string componentUid)
        {
            if (_now == null)
            {
                return;
            }
            
            var mainIndex = _now.MainSteps.FindIndex(f => f.Path == path);

            if (mainIndex != -1)
            {
                var step = _now.MainSteps[mainIndex];

                if (step.Path == path && step.ComponentUid == componentUid)
                {
                    return;
                }
                
                // False means that step already holds the highlight; the manager is still told to
                // update.
                if (!SetMainStepByIndex(mainIndex))
                {
                    _interactableManager.Update();
                }

                return;
            }
            
            if (_now.SupportSteps == null)
            {
                return;
            }
            
            var supportIndex = _now.SupportSteps.FindIndex(f => f.Path == path);
            
            if (supportIndex == -1)
            {
                return;
            }
            
            SetSupportStepByIndex(supportIndex);
        }

        /// <summary>
        /// Moves the single highlight from the current element to a main step and returns whether
        /// anything changed.
        /// </summary>
        private bool SetMainStepByIndex(int index)
        {
            var step = _now.MainSteps[index];

            if (step.Path == _nowPath && step.ComponentUid == _nowComponentUid)
            {
                return false;
            }
            
            _interactableManager.RemoveSelectComponent(_nowPath, _nowComponentUid);
            
            _interactableManager.AddSelectComponent(step.Path, step.ComponentUid);
                    
            SetNow(step.Path, step.ComponentUid);

            _interactableManager.Update();

            return true;
        }
        
        /// <summary>
        /// Performs the same move for a support step, without a return value.
        /// </summary>
        private void SetSupportStepByIndex(int index)
        {
            var step = _now.SupportSteps[index];

            if (step.Path == _nowPath && step.ComponentUid == _nowComponentUid)
            {
                return;
            }
            
            _interactableManager.RemoveSelectComponent(_nowPath, _nowComponentUid);
            _interactableManager.AddSelectComponent(step.Path, step.ComponentUid);
                    
            SetNow(step.Path, step.ComponentUid);
            
            _interactableManager.Update();
        }
        
        private void SetNow(string path, string componentUid)
        {
            _nowPath = path;
            _nowComponentUid = componentUid;
        }

        [System.Serializable]
        private class Saved 
        {
            public int I;
            public List<SelectSteps> L;
        }
    }
}
