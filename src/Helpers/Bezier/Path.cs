/*
 * Stores the anchor and control points of a path; each segment uses 4 points and shares its end
 * anchor with the next segment. Evaluate gives a point on one segment, and
 * CalculateEvenlySpacedPoints walks all segments in order, placing points a fixed distance apart
 * along the curve.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Helpers.Bezier
{
    // A chain of cubic Bezier segments in the plane: anchor, control, control, anchor, control, control, anchor...
    [Serializable]
    public class Path
    {
        [SerializeField] private List<Vector2> _points;

        public Path() : this(Vector2.zero)
        {
        }

        public Path(Vector2 centre)
        {
            // The default is one segment from one unit left of the centre to one unit right, with
            // the controls making an S shape.
            _points = new List<Vector2>
            {
                centre + Vector2.left,
                centre + new Vector2(-0.5f, 0.5f),
                centre + new Vector2(0.5f, -0.5f),
                centre + Vector2.right
            };
        }

        /// <summary>
        /// Example: 4 points give 1 segment, 7 give 2; extra trailing points that do not complete a
        /// segment are ignored.
        /// </summary>
        public int NumSegments => (_points.Count - 1) / 3;

        private Vector2 Evaluate(int segment, float t)
        {
            var i = segment * 3;
            var u = 1f - t;
            // Cubic Bernstein form: t = 0 gives the first anchor, t = 1 gives the last, and the
            // two controls pull the curve between them.
            return u * u * u * _points[i] + 3f * u * u * t * _points[i + 1] + 3f * u * t * t * _points[i + 2]
                + t * t * t * _points[i + 3];
        }

        // Points along the whole path, spacing apart; resolution sets how finely the curve is measured.
        public Vector2[] CalculateEvenlySpacedPoints(float spacing, float resolution = 1f)
        {
            // The first anchor is always included; a spacing of 0 or less returns only that point.
            var result = new List<Vector2> { _points[0] };
            if (spacing <= 0f)
            {
                return result.ToArray();
            }

            var previous = _points[0];
            var travelled = 0f;
            for (var segment = 0; segment < NumSegments; segment++)
            {
                var i = segment * 3;
                var hull = Vector2.Distance(_points[i], _points[i + 1]) + Vector2.Distance(_points[i + 1], _points[i + 2])
                    + Vector2.Distance(_points[i + 2], _points[i + 3]);
                // The control polygon is at least as long as the curve, so it sets the number of
                // samples. Example: a hull of 3 at resolution 1 gives 30 samples; resolution is
                // floored at 0.01 and at least one sample is used.
                var samples = Mathf.Max(1, Mathf.CeilToInt(hull * Mathf.Max(0.01f, resolution) * 10f));
                for (var s = 1; s <= samples; s++)
                {
                    var point = Evaluate(segment, (float)s / samples);
                    var step = Vector2.Distance(previous, point);
                    // Distances are measured along short chords. Example: spacing 1, travelled 0.7
                    // and a chord of 0.5 place a point 0.6 of the way along the chord, and the
                    // remaining 0.2 carries on. A long chord can place several points.
                    while (step > 0f && travelled + step >= spacing)
                    {
                        var placed = Vector2.Lerp(previous, point, (spacing - travelled) / step);
                        result.Add(placed);
                        step = Vector2.Distance(placed, point);
                        previous = placed;
                        travelled = 0f;
                    }

                    // The leftover distance carries across samples and segments, so spacing stays
                    // even at the joins. The end anchor is added only if a point lands exactly on
                    // it.
                    travelled += step;
                    previous = point;
                }
            }

            return result.ToArray();
        }
    }
}
