/*
 * Drives the island map: it positions and re-skins island icons, wires island, marker and anchor
 * buttons to callbacks, and highlights the current quest target. Quest step signals store which
 * island or anchor should pulse. The pulse animation is switched on only when Show(true) runs, and
 * is switched off by Show(false) or by an island click. Anchor lookups, player movement and region
 * sprites are delegated to PathOnMap, which Show(true) initialises first. The island uid chosen
 * for pulsing is also written to the static MapComplexManager.PulseUid, and the parameterless
 * SetPulse reads it back from there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DefaultNamespace.Survival.StopTraining;
using Quests;
using Quests.Signals;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.GlobalMap.MapView.Other;
using Survival.Islands.Data;
using UnityEngine;
using Zenject;

namespace Survival.GlobalMap.MapView.MapGenerator
{

    public class MapIslandGenerator : MonoBehaviour
    {
        /// <summary>
        /// GetIsland uses this object's direct children, while sprite and listener indices follow
        /// the order of the UIMapButton components found beneath it.
        /// </summary>
        [SerializeField] private GameObject _islandPositions;
        [SerializeField] private PathOnMap _path;

        /// <summary>
        /// Pulse targets: the entry whose Uid equals the quest step's Parameter gets its Pulse bool
        /// set.
        /// </summary>
        [SerializeField] private IslandAnimator[] _islandAnimators;
        [SerializeField] private IslandAnimator[] _anchorAnimators;

        [SerializeField] private NoIslandText _noIslandText;
        [SerializeField] private MigAnimator _migForIsland;
        [SerializeField] private MigAnimator _migForAnchor;

        [SerializeField] private GameObject _islandMarkers;

        [Inject] private QuestSignals _questSignals;
        [Inject] private QuestsDatabase _quests;
        [Inject] private StopTrainingManager _stopTraining;

        /// <summary>
        /// One renderer per island button, in button order; filled once by InitializeSprites and
        /// read by SetIslandSprite and the coordinate bounds.
        /// </summary>
        private SpriteRenderer[] _sprites;

        /// <summary>
        /// Cached bounds, where Vector2.zero means not computed yet.
        /// </summary>
        private Vector2 _maxCoords = Vector2.zero;
        private Vector2 _minCoords = Vector2.zero;
        private UIMapButton[] _islandButtons;

        public Transform FirstLocationCameraPostion;

        /// <summary>
        /// Uid of the island to pulse; empty means none.
        /// </summary>
        private string _pulseIsland;
        /// <summary>
        /// Animator currently pulsing, kept so the Hide methods switch off the same one even after
        /// _pulseIsland changes.
        /// </summary>
        private IslandAnimator _islandAnimator;

        private string _pulseAnchor;
        private IslandAnimator _anchorAnimator;

        private bool _pulseOnClouds;

        /// <summary>
        /// Hashed once so SetBool calls avoid string lookups.
        /// </summary>
        private readonly int PULSE = Animator.StringToHash("Pulse");

        [Serializable]
        private class IslandAnimator
        {
            public string Uid;
            public Animator Animator;
        }

        /// <summary>
        /// Builds the sprite cache, shows the map (starting any pulse already stored), then
        /// subscribes to quest step starts; pulses set by later signals appear on the next
        /// Show(true).
        /// </summary>
        private void Start()
        {
            InitializeSprites();

            Show(true);
            _questSignals.QuestStepStart.Listen(SetPulse);
        }

        private void InitializeSprites()
        {
            // The guard makes repeated calls harmless, since SetIslandSprite may call this before
            // Start.
            if (_sprites != null) return;

            var buttons = _islandPositions.GetComponentsInChildren<UIMapButton>();
            int numberOfButtons = buttons.Length;

            _sprites = new SpriteRenderer[numberOfButtons];

            for (int i = 0; i < numberOfButtons; i++)
            {
                var gameObject = buttons[i].gameObject;
                var sprite = gameObject.GetComponent<SpriteRenderer>();

                // Falls back to a renderer in the button's children when the button object has
                // none; the slot stays null if neither exists.
                if (sprite == null)
                    sprite = gameObject.GetComponentInChildren<SpriteRenderer>();

                _sprites[i] = sprite;
            }
        }

        private Action<Vector3> _moveCameraTo;

        public void SetMoveCametaTo(Action<Vector3> moveCameraTo)
        {
            _moveCameraTo = moveCameraTo;
        }

        /// <summary>
        /// Handler for QuestStepStart: resolves which island or anchor the new step points at.
        /// </summary>
        private void SetPulse(string questName, int step)
        {
            // While training is stopped, all pulse targets are cleared so the next Show highlights
            // nothing.
            if (_stopTraining.IsStop)
            {
                _pulseAnchor = string.Empty;
                _pulseIsland = string.Empty;
                _pulseOnClouds = false;
                return;
            }

            // The island target is reset on every step, but the anchor target is overwritten only
            // by an Anchor step, so it persists across other steps.
            _pulseOnClouds = questName == "Quest23";
            _pulseIsland = string.Empty;
            var quest = _quests.Get(questName);

            // A step past the end of the type list leaves the island target empty and returns
            // before the shared PulseUid is written.
            if (step >= quest.QuestTypes.Count)
                return;

            // Step types other than Island or Anchor leave both targets as they stand after the
            // reset above.
            switch (quest.QuestTypes[step].Type)
            {
                case Quest.Type.Island:
                    _pulseIsland = quest.QuestTypes[step].Parameter;
                    break;
                case Quest.Type.Anchor:
                    _pulseAnchor = quest.QuestTypes[step].Parameter;
                    break;
            }

            // Publishes the island target, possibly empty, to the static field shared with
            // MapComplexManager.
            Survival.GlobalMap.MapView.MapComplex.MapComplexManager.PulseUid = _pulseIsland;
        }

        /// <summary>
        /// Restores the island target from the shared static value; it becomes visible only on the
        /// next Show(true).
        /// </summary>
        public void SetPulse()
        {
            _pulseIsland = Survival.GlobalMap.MapView.MapComplex.MapComplexManager.PulseUid;
        }

        /// <summary>
        /// Возвращает позицию острова по порядку
        /// Начинается с 1
        /// </summary>
        public Vector3 GetIsland(Index island)
        {
            var index = island.GetNumber();

            // Example: number 3 maps to child index 2; number 0 or a number beyond the child count
            // falls through to the first child, and with no children the generator's own position
            // is returned.
            if (_islandPositions.transform.childCount > 0)
            {
                if ((index - 1) >= 0 && (index - 1) < _islandPositions.transform.childCount)
                {
                    var child = _islandPositions.transform.GetChild(index - 1);
                    return child.transform.position;
                }

                // На случай, если в базе Номера островов не ровны количеству иконок островов
                var first = _islandPositions.transform.GetChild(0);
                return first.transform.position;
            }

            return transform.position;
        }

        public Vector3 GetAnchor(int anchor)
        {
            // The anchor point is the last child of its path place; an unknown anchor resolves to
            // place 0 after PathOnMap logs an error.
            var result = _path.GetAnchor(anchor);
            return result.transform.position;
        }

        public void MoveTo(int place)
        {
            // Takes a place index into the path, not an anchor number, and animates the player
            // along that place's points.
            _path.MoveToPlace(place);
        }

        public void InstantMoveToAnchor(int anchor, float shift = 0f)
        {
            _path.InstantMoveToAnchor(anchor, shift);
        }

        public Vector3 GetPlayerPosition()
        {
            return _path.GetPlayerPosition();
        }

        /// <summary>
        /// index selects the island button by order, and uid identifies the island and finds the
        /// matching marker button, so one island responds on both.
        /// </summary>
        public void ListenIslandButtons(Action<Survival.Islands.Data.Index> onIslandClick, int index, Survival.Islands.Data.Index uid, bool active)
        {
            if (_islandButtons == null)
                _islandButtons = _islandPositions.GetComponentsInChildren<UIMapButton>();

            // Out-of-range indices are ignored.
            if (index < 0 || index >= _islandButtons.Length)
                return;

            var markerButtons = _islandMarkers.GetComponentsInChildren<MarkerButton>();

            // First marker whose index equals uid, or null when the island has no marker.
            var marker = Array.Find(markerButtons, m => m.GetIndex() == uid);

            if (active)
            {
                // For open islands, a click stops the pulse before passing the uid on.
                Action<Survival.Islands.Data.Index> onClick = (Index) =>
                {
                    HideIslandAnimator();
                    onIslandClick.Invoke(Index);
                };

                _islandButtons[index].Listen(onClick, uid);

                if (marker != null)
                    marker.GetComponent<UIMapButton>().Listen(onClick, uid);
            }
            else
            {
                // For closed islands, a click only shows the no-island text at the button's
                // position.
                Action onClick = () =>
                {
                    _noIslandText.Show(_islandButtons[index].transform.position);
                };

                _islandButtons[index].Listen(onClick);

                if (marker != null)
                    marker.GetComponent<UIMapButton>().Listen(onClick);
            }
        }

        /// <summary>
        /// List order sets priority: the first island that has a marker is returned, or null if
        /// none has one.
        /// </summary>
        public Survival.GlobalMap.Data.PlaceIndex MarkerForIsland(List<Survival.GlobalMap.Data.PlaceIndex> islands)
        {
            var markerButtons = _islandMarkers.GetComponentsInChildren<MarkerButton>();

            foreach (var island in islands)
            {
                var marker = Array.Find(markerButtons, m => m.GetIndex() == island.Uid);

                if (marker != null)
                    return island;
            }

            return null;
        }

        /// <summary>
        /// Hides every marker, then shows only the first island in list order that has one and
        /// moves the mig animator there. Mig() fires only while the unique island is unvisited. If
        /// nothing matches, all markers stay hidden and the animator is not moved.
        /// </summary>
        public void MarkerMigOn(List<Survival.GlobalMap.Data.PlaceIndex> islands, bool uniqueIslandIsVisited)
        {
            var markerButtons = _islandMarkers.GetComponentsInChildren<MarkerButton>();

            foreach (var marker in markerButtons)
                marker.Visible(false);

            MarkerButton marker2 = null;
            foreach (var island in islands)
            {
                marker2 = Array.Find(markerButtons, m => m.GetIndex() == island.Uid);

                if (marker2 != null)
                    break;
            }

            if (marker2 == null)
                return;

            marker2.Visible(true);
            _migForIsland.SetPosition(marker2.transform.position);

            if (uniqueIslandIsVisited == false)
                _migForIsland.Mig();
        }

        /// <summary>
        /// Counts the buttons on every call instead of using the cached arrays.
        /// </summary>
        public int GetMaxIslands()
        {
            return _islandPositions.GetComponentsInChildren<UIMapButton>().Length;
        }

        /// <summary>
        /// Showing initialises the path so its point lists exist for the anchor methods. Hiding
        /// switches the pulses off but keeps the stored targets for the next show.
        /// </summary>
        public void Show(bool show)
        {
            gameObject.SetActive(show);

            if (show)
            {
                _path.Initialiaze();
                SetIslandAnimator();
                SetAnchorAnimator();
            }
            else
            {
                HideIslandAnimator();
                HideAnchorAnimator();
            }
        }

        private void SetIslandAnimator()
        {
            if (string.IsNullOrEmpty(_pulseIsland))
                return;

            // When no entry matches, the field becomes null, so a later HideIslandAnimator does
            // nothing.
            _islandAnimator = _islandAnimators.FirstOrDefault(x => x.Uid == _pulseIsland);

            if (_islandAnimator == null)
                return;

            _islandAnimator.Animator.SetBool(PULSE, true);
        }

        private void HideIslandAnimator()
        {
            if (_islandAnimator != null)
                _islandAnimator.Animator.SetBool(PULSE, false);
        }

        private void SetAnchorAnimator()
        {
            if (string.IsNullOrEmpty(_pulseAnchor))
                return;

            _anchorAnimator = _anchorAnimators.FirstOrDefault(x => x.Uid == _pulseAnchor);

            if (_anchorAnimator == null)
                return;

            _anchorAnimator.Animator.SetBool(PULSE, true);
        }

        private void HideAnchorAnimator()
        {
            if (_anchorAnimator != null)
                _anchorAnimator.Animator.SetBool(PULSE, false);
        }

        public void SetIslandSprite(int index, Sprite sprite)
        {
            if (_sprites == null)
                InitializeSprites();

            // Out-of-range indices are ignored; index follows the button order used by
            // InitializeSprites.
            if (index < 0 || index >= _sprites.Length)
                return;

            _sprites[index].sprite = sprite;
        }

        public void SetVisibleAnchors(List<int> visibleAnchors)
        {
            _path.SetVisiblePoints(visibleAnchors);
        }

        public void SetAnchorsForDiscover(List<int> forDiscover, List<int> closed)
        {
            if (forDiscover == null || forDiscover.Count < 1)
                return; // Никаких анимаций, если маршруты были реализованы до патча

            // The regions of the anchors to discover get the border sprite, and the mig marker is
            // placed at the first one's anchor point.
            _path.SetPointsForDiscover(forDiscover);

            var movePosition = _path.GetAnchor(forDiscover[0]).transform.position;
            _migForAnchor.SetPosition(movePosition);

            // Clicking any closed anchor pans the camera to the first discoverable anchor, whose
            // position is captured once here, and replays the mig animation; SetMoveCametaTo must
            // have been called before such a click.
            Action<int> onClick = (i) =>
            {
                _moveCameraTo(movePosition);
                _migForAnchor.Mig();
            };

            ListenAnchors(onClick, closed);
        }

        /// <summary>
        /// Bounding box of the island sprite positions, cached after the first call. For example,
        /// sprites at (1,5) and (4,2) give a maximum of (4,5) and a MinCoords result of (1,2). A
        /// result exactly at zero is recomputed on each call because zero marks the empty cache,
        /// and at least one sprite must exist.
        /// </summary>
        public Vector2 MaxCoords()
        {
            if (_maxCoords != Vector2.zero)
                return _maxCoords;

            _maxCoords = new Vector2(_sprites[0].transform.position.x, _sprites[0].transform.position.y);

            for (int i = 0; i < _sprites.Length; i++)
            {
                if (_sprites[i].transform.position.x > _maxCoords.x)
                    _maxCoords = new Vector2(_sprites[i].transform.position.x, _maxCoords.y);

                if (_sprites[i].transform.position.y > _maxCoords.y)
                    _maxCoords = new Vector2(_maxCoords.x, _sprites[i].transform.position.y);
            }

            return _maxCoords;
        }

        public Vector2 MinCoords()
        {
            if (_minCoords != Vector2.zero)
                return _minCoords;

            _minCoords = new Vector2(_sprites[0].transform.position.x, _sprites[0].transform.position.y);

            for (int i = 0; i < _sprites.Length; i++)
            {
                if (_sprites[i].transform.position.x < _minCoords.x)
                    _minCoords = new Vector2(_sprites[i].transform.position.x, _minCoords.y);

                if (_sprites[i].transform.position.y < _minCoords.y)
                    _minCoords = new Vector2(_minCoords.x, _sprites[i].transform.position.y);
            }

            return _minCoords;

        }

        /// <summary>
        /// For each listed anchor whose place has a button, the click callback receives the anchor
        /// number.
        /// </summary>
        public void ListenAnchors(Action<int> onClick, List<int> listeners)
        {
            _path.Listen(onClick, listeners);
        }

        /// <summary>
        /// Clears the path buttons and the island buttons; marker buttons wired in
        /// ListenIslandButtons are not touched here.
        /// </summary>
        public void Unlisten()
        {
            _path.Unlisten();

            if (_islandButtons == null)
                return;

            for (int i = 0; i < _islandButtons.Length; i++)
                _islandButtons[i].Unlisten();
        }
    }
}
