/*
 * Describes the trips between map anchors as a list of one-way edges with travel times, loaded as
 * a downloadable ScriptableObject. GetNextTrips turns an anchor into its outgoing edges plus one
 * reversed incoming edge, and everything else builds on it: neighbour lists, a depth-first route
 * search in GetTrace, and per-leg times in GetTime. Test logs these queries for every anchor up to
 * the last edge's target.
 */
using System;
using Survival.Models;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Serialization;

namespace Survival.GlobalMap.Data
{

    [CreateAssetMenu(menuName = "Islands/AnchorsTrip", fileName = "AnchorsTrip")]
    public class AnchorsTrip : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_anchors")] 
        [SerializeField] private List<AnchorsTripModel> _anchors;

        /// <summary>
        /// Depth-first search for a route from from to to, returned as an anchor list with both
        /// ends, or null if to cannot be reached. beHere is shared by all recursive calls, so
        /// anchors tried in a branch that failed stay excluded, and the first route found is
        /// returned, which need not be the shortest.
        /// </summary>
        public List<int> GetTrace(int from, int to, List<int> beHere = null)
        {
            var na = GetNextAnchors(from);

            if (beHere == null)
            {
                beHere = new List<int>();
            }
            
            // Marks from as visited; the top-level caller's anchor stays at index 0 and is how
            // each level tells whether it is the root.
            beHere.Add(from);

            if (na.Contains(to))
            {
                var v = new List<int> {to};

                // Only the root prepends itself; inner levels return just the tail, and their
                // caller prepends the neighbour it recursed into.
                if (beHere[0] == from)
                    v.Insert(0, from);
                
                return v;
            }
   
            foreach (var n in na)
            {
                // Skips visited anchors, which keeps cycles from recursing forever.
                if (beHere.Contains(n)) continue;
                var info = GetTrace(n, to, beHere);

                if (info == null) continue;
                
                // Builds the path back up: for 1→2→4 the call at 2 returns [4], the root inserts 2
                // and then 1, giving [1, 2, 4].
                info.Insert(0, n);
                
                if (beHere[0] == from)
                    info.Insert(0, from);
                
                return info;
            }
            
            // No neighbour leads to the target.
            return null;
        }

        /// <summary>
        /// Total travel time of the route GetTrace finds; the target must be reachable, since a
        /// null trace cannot be summed.
        /// </summary>
        public int GetTime(int from, int to)
        {
            var trace = GetTrace(from, to, null);
            return GetTime(trace).Sum();
        }
   
        /// <summary>
        /// One time per leg: trace [1, 2, 4] with legs of 3 and 5 gives [3, 5]. Each neighbouring
        /// pair must be joined by a trip, as in GetTrace output, or Find returns null and reading
        /// Time fails.
        /// </summary>
        public List<int> GetTime(List<int> trace)
        {
            var time = new List<int>();
            for (int i = 0; i < trace.Count-1; i++)
            {
                var nt = GetNextTrips(trace[i]);
                var t = nt.Find(trip => trip.To == trace[i+1]).Time;
                time.Add(t);
            }
            return time;
        }

        /// <summary>
        /// Targets of every trip GetNextTrips gives for the anchor, in its order.
        /// </summary>
        public List<int> GetNextAnchors(int anchor)
        {
            var island = new List<int>();
            var nt = GetNextTrips(anchor);
            
            foreach (var t in nt)
            {
                island.Add(t.To);
            }
            return island;
        }

        /// <summary>
        /// Union of the neighbours of all given anchors, with no duplicates, kept in order of first
        /// appearance.
        /// </summary>
        public List<int> GetNextAnchors(List<int> anchors)
        {
            var island = new List<int>();
            foreach (int a in anchors)
            {
                var na = GetNextAnchors(a);

                foreach (var n in na)
                {
                    if (!island.Contains(n))
                    {
                        island.Add(n);
                    }
                }
            }
            return island;
        }

        /// <summary>
        /// Trips leaving the anchor: the first edge that ends at it, copied with its ends swapped
        /// so it can be walked back, followed by every edge starting at it.
        /// </summary>
        private List<AnchorsTripModel> GetNextTrips(int anchor)
        {
            var na = new List<AnchorsTripModel>();

            // Only the first incoming edge is reversed; further edges ending at this anchor are
            // not offered as way back.
            var find = _anchors.Find((AnchorsTripModel a) => a.To == anchor);
            
            if (find != null)
            {
                na.Add(new AnchorsTripModel
                {
                    Anchor = find.To,
                    To = find.Anchor,
                    Time = find.Time
                });
            }

            na.AddRange(_anchors.FindAll(a => a.Anchor == anchor));
            return na;
        }
        

        //-------------------------------------
        public void Test()
        {
            // The To of the last edge is used as the highest anchor number, and anchors 1 to that
            // value are queried.
            var ER = _anchors.Last().To;

            Debug.LogFormat("Testing AnchorsTrip class. Get MAX = {0}\n", ER);

            Debug.LogFormat("\t.GetNextTrips()\n");
            for (int i = 1; i <= ER; i++)
            {
                var nt = GetNextAnchors(i);
                string res = string.Empty;
                foreach (var t in nt)
                {
                    res+=" "+t;
                }
                Debug.LogFormat("\t\tFrom {0}\tto:{1}\n", i, res);
            }
            
            Debug.LogFormat("\t.GetTripTrace()\n");
            for(int i = 1; i <= ER; i++)
            {
                // Pairs each anchor with its mirror: with 5 anchors the routes tried are 1→5, 2→4,
                // 4→2 and 5→1, and 3 is skipped as its own mirror.
                int rev = (ER - i + 1);
                if (i == rev) continue;
                
                var trace = GetTrace(i, rev, null);
                string res = string.Empty;
                foreach (var t in trace)
                {
                    res += "."+t;
                }
                Debug.LogFormat("\t\tFrom {0}\tto:{1}\ttrace:{2}\n", i, rev, res);
            }
            
            Debug.LogFormat("\t.GetTripTime()\n");
            for(int i = 1; i <= ER; i++)
            {
                int rev = (ER - i + 1);
                if (i == rev) continue;

                Debug.LogFormat("\t\tFrom {0}\tto:{1}\ttime:{2}\n", i, rev, GetTime(i, rev));
            }
        }

        //--------------------------------------
        public override void Clear()
        {
            // Empties the trip list; every query then finds no neighbours.
            _anchors.Clear();
        }
    }
    
    /// <summary>
    /// One directed trip between two anchors; Time is what GetTime adds up, and GetNextTrips may
    /// walk it in reverse.
    /// </summary>
    [Serializable] 
    public class AnchorsTripModel
    {
        [HideInInspector] public string Header;
        public int Anchor;
        public int To;
        public int Time;
    }
}
