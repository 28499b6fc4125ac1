/*
 * Holds the player token and the routes of the island map. Each entry of _placesOnPath is one
 * place, and its PathMarker children, in hierarchy order, form a route that ends at an anchor
 * view. Initialiaze caches those routes and their last markers, and anchor numbers are translated
 * into place indices by searching the AnchorViewUid on those last markers. The token can be placed
 * instantly on a route or tweened point by point along it with DOTween. The end markers also act
 * as region icons, with a sprite showing open, border or closed state.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.GlobalMap.MapView.Other;
using Survival.Islands.Data;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapGenerator
{

    public class PathOnMap : MonoBehaviour
    {
        [SerializeField] private GameObject _player;

        [SerializeField] private GameObject[] _placesOnPath;


        /// <summary>
        /// Ordered route points of one place; the last point is the anchor end.
        /// </summary>
        private class PathPoints
        {
            public Transform[] Points;

            public PathPoints(Transform[] points)
            {
                Points = points;
            }

            public PathPoints(PathMarker[] markers)
            {
                Points = new Transform[markers.Length];

                for (int i = 0; i < markers.Length; i++)
                    Points[i] = markers[i].transform;
            }
        }

        [SerializeField]
        private Sprite _openRegion;
        [SerializeField]
        private Sprite _borderRegion;
        [SerializeField]
        private Sprite _closeRegion;

        /// <summary>
        /// Positions of the route being animated, taken as a snapshot when a move starts.
        /// </summary>
        private List<Vector3> _movePoints;

        /// <summary>
        /// Anchor view on each place's last marker, parallel to _points; an entry is null when that
        /// marker has no AnchorViewUid.
        /// </summary>
        private List<AnchorViewUid> _endPoints;

        /// <summary>
        /// Builds the routes on first use. Move reads _points directly, so MoveToPlace needs the
        /// routes built beforehand, for example by the generator's Show(true).
        /// </summary>
        private List<PathPoints> Points
        {
            get
            {
                if (_points == null)
                    Initialiaze();

                return _points;
            }
        }

        private List<PathPoints> _points;

        private int _layer;

        private void Awake()
        {
            // The layer is resolved here and assigned to every marker by Initialiaze, so
            // Initialiaze must run after Awake.
            _layer = LayerMask.NameToLayer("Map");
        }

        public GameObject GetAnchor(int anchor)
        {
            // The anchor object is the place's last child, which need not be a PathMarker.
            var place = _placesOnPath[FindPlace(anchor)].transform;
            int count = place.childCount;
            return place.GetChild(count - 1).gameObject;
        }

        public void Listen(Action<int> click, List<int> anchors)
        {
            foreach (var anchor in anchors)
            {
                int i = FindPlace(anchor);
                var button = _placesOnPath[i].GetComponentInChildren<UIMapButton>();

                // Places without a button are skipped; unknown anchors resolve to place 0 through
                // FindPlace.
                if(button != null)
                    button.Listen(click, anchor);
            }
        }

        public void Unlisten()
        {
            for (int i = 0; i < _placesOnPath.Length; i++)
            {
                var button = _placesOnPath[i].GetComponentInChildren<UIMapButton>();
                if (button != null)
                    button.Unlisten();
            }
        }

        public void Initialiaze()
        {
            // Routes are built once; later calls only fill in missing end points.
            if (_points == null)
            {
                _points = new List<PathPoints>();

                for (int i = 0; i < _placesOnPath.Length; i++)
                {
                    var markers = _placesOnPath[i].GetComponentsInChildren<PathMarker>();
 
                    foreach (var marker in markers) 
                        marker.gameObject.layer = _layer;


                    _points.Add(new PathPoints(markers));
                }
            }

            if (_endPoints == null)
                GetAllAnchorView();
        }

        public void SetVisiblePoints(List<int> visibleAnchors)
        {
            if (_endPoints == null)
                GetAllAnchorView();

            // All end markers are reactivated first, which undoes the hiding done by
            // InstantMoveToPlace.
            foreach (var anchor in _endPoints)
            {
                anchor.gameObject.SetActive(true);
            }

            List<int> points = new List<int>();

            foreach (var anchor in visibleAnchors)
                points.Add(FindPlace(anchor));

            // A place gets the open sprite if any visible anchor maps to it and the closed sprite
            // otherwise; for example, visible anchors at places {0,2} out of four leave places 1
            // and 3 closed.
            for (int i = 0; i < Points.Count; i++)
            {
                var region = _endPoints[i].GetComponent<SpriteRenderer>();
                region.sprite = points.IndexOf(i) == -1 ? _closeRegion : _openRegion;
            }
        }

        public void SetPointsForDiscover(List<int> forDiscover)
        {
            foreach (var anchor in forDiscover)
            {
                // Indexes end points by anchor minus one, so this expects anchor n at place n-1
                // and expects _endPoints to be built already.
                var region = _endPoints[anchor - 1].GetComponent<SpriteRenderer>();
                region.sprite = _borderRegion;
            }

        }

        public void InstantMoveToAnchor(int anchor, float shift = 0f)
        {
            InstantMoveToPlace(FindPlace(anchor), shift);
        }

        public void MoveToAnchor(int anchor)
        {
            MoveToPlace(FindPlace(anchor));
        }

        private void GetAllAnchorView()
        {
            _endPoints = new List<AnchorViewUid>();

            for (int i = 0; i < Points.Count; i++)
            {
                var points = _points[i].Points;
                var lastPoint = points[points.Length - 1];
                var endPoint = lastPoint.GetComponent<AnchorViewUid>();
                _endPoints.Add(endPoint);
            }
        }

        private int FindPlace(int anchor)
        {
            if (_endPoints == null)
                GetAllAnchorView();

            // Linear search over the places; the first end point carrying this anchor wins.
            for (int i = 0; i < Points.Count; i++)
            {
                var endPoint = _endPoints[i];

                if (endPoint != null && endPoint.Anchor == anchor)                
                    return i;
            }

            Debug.LogError($"Не найден путь для якоря {anchor}");
            // A missing anchor falls back to place 0 after logging, so callers never get a
            // negative index.
            return 0;
        }

        private void InstantMoveToPlace(int place, float shift = 0f)
        {
            if (_endPoints == null)
                GetAllAnchorView();

            int pointsInPlace = Points[place].Points.Length;

            // shift picks a fraction along the route, with 0 meaning the end. For example, with 5
            // points a shift of 0.6 gives RoundToInt(3.0)=3, and a shift of 0 gives 4.
            int pointNumber = shift != 0f ? Mathf.RoundToInt((float)pointsInPlace * shift) :  pointsInPlace - 1;

            for (int i = 0; i < _points.Count; i++)
            {
                var points = _points[i].Points;
                var lastPoint = points[points.Length - 1];
                // Every end marker is shown except the target's when the token sits on it, that
                // is, when shift is 0.
                lastPoint.gameObject.SetActive((i == place && shift == 0f) ? false : true);
            }

            // If the fraction rounds past the last point (5 points with shift 1 gives 5), the
            // token stays where it was, even though marker visibility has already been updated.
            if (pointNumber > pointsInPlace - 1)
                return;

            // Point 0 is never used as a position; it becomes point 1, which matches the start
            // index used by MoveToPlace.
            if (pointNumber == 0)
                pointNumber = 1;

            _player.transform.position = _points[place].Points[pointNumber].position;
        }

        public Vector3 GetPlayerPosition()
        {
            return _player.transform.position;
        }

        public void MoveToPlace(int place)
        {
            Move(place, 1);
        }

        /// <summary>
        /// Snapshots the whole route, then tweens the token from fromPoint onward; MoveToPlace
        /// starts at 1, so the first route point is skipped.
        /// </summary>
        private void Move(int place, int fromPoint)
        {
            _movePoints = new List<Vector3>();
            foreach (var t in _points[place].Points)
            {
                _movePoints.Add(t.position);
            }
            _currentPoint = fromPoint;
            MoveToPoint();
        }

        private void MoveToPoint()
        {
            // Each leg lasts 0.5 seconds with linear easing, and OnComplete chains the next leg,
            // so a route of n points started at 1 takes (n-1)*0.5 seconds.
            _player.transform.DOMove(_movePoints[_currentPoint], 0.5f).SetEase(Ease.Linear).OnComplete(EndMovePoint);
        }

        private int _currentPoint;

        private void EndMovePoint()
        {
            _currentPoint++;
            Debug.Log("current=" + _currentPoint);

            // The chain stops after the last point, and nothing signals arrival.
            if (_currentPoint < _movePoints.Count)
            {
                MoveToPoint();
            }
        }               
    }
}
