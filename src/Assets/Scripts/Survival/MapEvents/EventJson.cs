/*
 * Serializable value type holding six public fields and no behaviour.
 */
using System;

namespace Survival.MapEvents
{
    [Serializable]
    public struct EventJson
    {
        public string U;
        public bool S;
        public long T;
        public string[] R;
        public int D;
        public int[] Q;
    }
}
