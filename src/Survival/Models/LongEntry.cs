/*
 * Serializable key paired with a long value.
 */
using System;

namespace Survival.Models
{
    [Serializable]
    public class LongEntry
    {
        public string Key;
        public long Value;
    }
}
