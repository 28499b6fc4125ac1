/*
 * Connects the tutorial step highlighter and the tutorial analytics to game signals. A registered
 * tutorial goes to analytics first and then to the step manager. Unregistering only drops the
 * highlighted steps. The first interface-initialized signal restores the saved step, and unloading
 * a level saves analytics and stops listening. Load and Clear are forwarded for callers; Load must
 * run before the interface initializes, or there is no saved step to restore.
 */
using System.Collections.Generic;
using Quests;
using Zenject;

namespace InteractableTutorial
{
    public class InteractableTutorialManager
    {
        private readonly InteractableTutorialStepManager   _tutorialStepManager;
        private readonly InteractableTutorialAnalyticManager _tutorialAnalyticManager;

        private readonly InteractableTutorial.Signals.RegisterTutorialStep _registerSteps;
        private readonly InteractableTutorial.Signals.UnregisterTutorialStep _unregisteSteps;
        private readonly Survival.Signals.OnInterfaceInitialized _onInterfaceInitialized;
        private readonly LoadLevelManager.Signals.UnloadLevel _unloadLevel;
        
        public InteractableTutorialManager(
            InteractableTutorialStepManager tutorialStepManager,
            InteractableTutorialAnalyticManager tutorialAnalyticManager,
            InteractableTutorial.Signals.RegisterTutorialStep registerSteps,
            InteractableTutorial.Signals.UnregisterTutorialStep unregisteSteps,
            Survival.Signals.OnInterfaceInitialized onInterfaceInitialized,
            LoadLevelManager.Signals.UnloadLevel unloadLevel
        )
        {
            _tutorialStepManager = tutorialStepManager;
            _tutorialAnalyticManager = tutorialAnalyticManager;
            
            _registerSteps = registerSteps;
            _unregisteSteps = unregisteSteps;
            _onInterfaceInitialized = onInterfaceInitialized;
            _unloadLevel = unloadLevel;
            
            _onInterfaceInitialized.Listen(Initialize);
            _registerSteps.Listen(SetSelectSteps);
            _unregisteSteps.Listen(DropSelectSteps);
            _unloadLevel.Listen(Dispose);
        }

        /// <summary>
        /// Only analytics are flushed here. The step manager writes its own state when a group is
        /// selected or dropped.
        /// </summary>
        private void Dispose()
        {
            _tutorialAnalyticManager.Dispose();
            
            _registerSteps.Unlisten(SetSelectSteps);
            _unregisteSteps.Unlisten(DropSelectSteps);
            _unloadLevel.Unlisten(Dispose);
        }

        private void Initialize()
        {
            _tutorialStepManager.Initialize();
            // Unlistening after the first call means the restore runs only once.
            _onInterfaceInitialized.Unlisten(Initialize);
        }

        public void Load()
        {
            _tutorialStepManager.Load();
        }

        /// <summary>
        /// Deletes the stored progress of both managers.
        /// </summary>
        public void Clear()
        {
            _tutorialStepManager.Clear();
            _tutorialAnalyticManager.Clear();
        }
        
        private void SetSelectSteps(string name, List<SelectSteps> obj)
        {                                  
            _tutorialAnalyticManager.StartTutorialSteps(name, obj);
            _tutorialStepManager.SetSelectSteps(name, obj);
        }

        private void DropSelectSteps()
        {
            _tutorialStepManager.DropSelectSteps();
        }
    }
}
