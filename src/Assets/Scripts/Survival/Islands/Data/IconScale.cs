/*
 * Serializable icon scales; Normal holds zero and is the default.
 */
using System;

namespace Survival.Islands.Data
{
    [Serializable]
    public enum IconScale
    {
        Normal,
        Large
    }
}
