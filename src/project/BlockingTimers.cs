/*
 * Keeps named countdowns in whole seconds against the wall clock. Set starts or restarts a
 * countdown under an id. RemainingTime computes what is left and deletes the entry once it reaches
 * zero, so an expired id reads as 0 just like an unknown one.
 */
using System;
using System.Collections.Generic;


namespace ModernShop.Other {
  public class BlockingTimers {
    private readonly Dictionary<string, BlockTimer> _timers = new Dictionary<string,BlockTimer>();

    /// <summary>
    /// With overrideTimer false, a running timer under the same id keeps its original start point
    /// and length.
    /// </summary>
    public void Set(string id, int time, bool overrideTimer = true) {
      var hasKey = _timers.ContainsKey(id);
      if (hasKey) {
        if (overrideTimer) {
          _timers[id] = new BlockTimer(time);
        }

        return;
      }

      _timers.Add(id, new BlockTimer(time));
    }

    public int RemainingTime(string id) {
      if (string.IsNullOrEmpty(id) || !_timers.ContainsKey(id)) {
        return 0;
      }

      var timer = _timers[id];
      // DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole elapsed seconds, rounded
      // down. For example, 30 s set and 12.7 s passed gives 12, so 18 is returned.
      var totalSec = (DateTime.Now.Ticks - timer.StartPoint) / 10000000;

      totalSec = timer.Time - totalSec;
      if (totalSec <= 0) {
        _timers.Remove(id);
        totalSec = 0;
      }

      return (int) totalSec;
    }

    private class BlockTimer {
      public int Time;
      public long StartPoint;

      public BlockTimer(int time) {
        Time = time;
        StartPoint = DateTime.Now.Ticks;
      }
    }
  }
}
