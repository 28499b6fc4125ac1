/*
 * Runs scripted tutorial moments in the scene in response to quest signals. After injection,
 * unless sandbox mode is on, it subscribes to quest step starts, quest completion, map swim starts
 * and level unload, and destroys the objects tagged Item. The name of the starting quest step
 * picks an action: spawn a tutorial box or a group of pickables, turn the player's view with a
 * timed input lock, or remove an arrow. Both spawn actions keep their object in _go. While _go is
 * set, neither spawn runs again; completing Quest1 clears it. Unloading the level removes every
 * subscription.
 */
using Acme.Analytics;
using DG.Tweening;
using Survival.Signals;
using Survival.Controllers;
using Quests.Signals;
using LoadLevelManager.Signals;
using Zenject;
using System.Linq;
using UnityEngine;
using InteractableInterface.Signals;
using Markers;
using Stories.Signals;
using Statistics.Signals;
using Adrvertise;
using Save;
using Survival.Components;
using Survival.GlobalMap;
using Survival.Islands;
using Things.Models;
using UnityEngine.UI;

namespace DefaultNamespace.Tutorial
{
    public class TutorialScene : MonoBehaviour
    {
        [SerializeField] private GameObject _tutorialBox = null;
        [SerializeField] private GameObject _tutorialThachGroup = null;
        
        [Inject] private AnalyticsManager _analyticsManager = null;
        [Inject] private PlayerLookAt _playerLookAt = null;
        [Inject] private LockInput _lockInput = null;
        [Inject] private EventMessage _eventMessage = null;
        [Inject] private DiContainer _di = null;
        [Inject] private Things.Models.Items _items = null;
        [Inject] private UIHudMarkerView _markerView = null;
        [Inject] private UpdateInterfaceTree _updateTree = null;
        [Inject] private PickableSpawner _pickableSpawner = null;
        [Inject] private StoriesSignals.Story _storySignals = null;
        [Inject] private StatisticsInc _statisticsInc = null;
        [Inject] private AnalyticsRaft _analyticsRaft = null;
        [Inject] private QuestStepStart _questStepStart = null;
        [Inject] private IslandsGenerator _islandsGenerator = null;

        private GlobalMapSignals _mapSignals = null;
        private GameObject _go = null;
        private UnloadLevel _unloadLevel = null;
        private QuestSignals _questSignals = null;

        /// <summary>
        /// Zenject calls this inject method after it fills the [Inject] fields, so _questStepStart
        /// is ready when Listen runs.
        /// </summary>
        [Inject]
        private void Initialize(QuestSignals questSignals, UnloadLevel unloadLevel, GlobalMapSignals mapSignals)
        {
            _questSignals = questSignals;
            _unloadLevel = unloadLevel;
            _mapSignals = mapSignals;

            // In sandbox mode nothing is subscribed and the Item objects are left in place.
            if (SaveGameManager.SandboxEnabled)
            {
                return;
            }

            Listen();
        }

        private void Awake()
        {
        }
        
        public void Listen()
        {
            _unloadLevel.Listen(Dispose);
            _questStepStart.Listen(OnQuestStart);
            _questSignals.Done.Listen(OnQuestDone);
            
            _mapSignals.StartSwim.Listen(OnStartSwim);

            // FindGameObjectsWithTag returns only active objects, so inactive objects tagged Item
            // survive.
            foreach (var item in GameObject.FindGameObjectsWithTag("Item"))
            {
                Destroy(item);
            }
        }

        private void OnStartSwim(int from, int to)
        {

        }

        private void OnQuestStart(string quest, int index)
        {
            switch (quest)
            {
                case "Quest1":
                    OnTutorial01();
                    break;
                case "Quest8":
                    float time = 1f;
                    // Quest8's camera move runs one second later through DOTween.
                    DOVirtual.DelayedCall(time, OnTutorial08);
                    break;
                case "Quest12":
                    OnQuest12();
                    break;
                case "Quest13":
                    OnQuest13();
                    break;
            }
        }

        private void OnQuest12()
        {
            // Unity appends "(Clone)" to the names of instantiated copies, so this finds a spawned
            // Arrow by name.
            Destroy(GameObject.Find("Arrow(Clone)"));
        }

        private void OnQuestDone(string obj)
        {
            switch (obj)
            {
                case "Quest1":
                    ClearScene();
                    break;
            }
        }
        
        public void OnTutorial08()
        {
            var island = _islandsGenerator.GetTutorialIsland().Island;
            // Unity's bool conversion is false for a missing or destroyed island. In that case
            // there is no camera move and no input lock.
            if (island)
            {
                float time = 0.8f;
                // Input is locked for the same 0.8 seconds that the view takes to turn.
                _lockInput.Fire(time);
                _playerLookAt.Fire(island.transform.position, time);
                _updateTree.Fire();
            }
        }

        private void OnTutorial01()
        {
            // Returns early while a spawned object is still held, whether it came from Quest1 or
            // Quest13.
            if (_go != null)
            {
                return;
            }
            
            _go = Instantiate(_tutorialBox);
            var comp = _go.GetComponent<PickableComponent>();
            // Instantiate does not inject dependencies, so the box's PickableComponent is injected
            // by hand.
            _di.Inject(comp);
            
            float time = 0.8f;
            _lockInput.Fire(time);
            _playerLookAt.Fire(_go.transform.position, time);
            _analyticsRaft.OnTutorialEvent("box.arrow");
        }

        public void OnTutorial2_2()
        {
            var interfaces = FindObjectsOfType<UIStationComponent>();
            // The first station named "FishNet" is used. If there is none, the method returns
            // without moving the view.
            var netInterface = interfaces.FirstOrDefault(x => x.Station == "FishNet");
            if (netInterface == null)
            {
                return;
            }
            
            float time = 0.8f;
            _playerLookAt.Fire(netInterface.transform.position, time);
        }

        public void OnTutorial5_2()
        {
            var interfaces = FindObjectsOfType<UIStationComponent>();
            var rainInterface = interfaces.FirstOrDefault(x => x.Station == "RainCatcher");
            if (rainInterface == null)
            {
                return;
            }
            
            float time = 0.8f;
            // The view aims 0.8 units above the rain catcher's position.
            _playerLookAt.Fire(rainInterface.transform.position + Vector3.up * 0.8f, time);
        }

        private void OnQuest13()
        {
            // Unity's overloaded == makes this true once the component has been destroyed, so a
            // quest signal that arrives later does nothing.
            if (this == null || gameObject == null)
            {
                return;
            }

            if (_go != null)
            {
                return;
            }
            
            _go = Instantiate(_tutorialThachGroup);
            // The group is turned to face the same direction as this object.
            _go.transform.forward = transform.forward;
            var pickables = _go.GetComponentsInChildren<PickableComponent>();
            foreach (var pickable in pickables)
            {
                _di.Inject(pickable);
                _pickableSpawner.CreateMarker(pickable);
            }
            
            // The view turns to the first pickable with a clear line of sight. A ray is cast from
            // this object toward each pickable, and any hit tagged Build rules that pickable out.
            // The ray has no length limit, so buildings beyond the pickable also count. If no
            // pickable is visible, the view does not move.
            foreach (var pickable in pickables)
            {
                var dir = pickable.transform.position - transform.position;
                var ray = new Ray(transform.position, dir);
                var sumOfHits = Physics.RaycastAll(ray);
                bool show = true;
                
                foreach (var hit in sumOfHits)
                {
                    if (hit.transform.CompareTag("Build"))
                    {
                        show = false;
                        break;
                    }
                }

                if (show)
                {
                    float time = 0.5f;
                    _lockInput.Fire(time);
                    _playerLookAt.Fire(pickable.transform.position, time);
                    break;
                }
            }
        }

        private void ClearScene()
        {
            Destroy(_go);
            _go = null;
        }

        private void Dispose()
        {
            // Dispose also unsubscribes itself, so after the level unloads no more quest signals
            // reach this object.
            _questStepStart.Unlisten(OnQuestStart);
            _questSignals.Done.Unlisten(OnQuestDone);
            _mapSignals.StartSwim.Unlisten(OnStartSwim);
            _unloadLevel.Unlisten(Dispose);
        }
    }
}
