using System;

namespace Save
{
    [Serializable]
    public enum RespawnType
    {
        None,
        NewGame,
        Free,
        Video,
        Dublon,
        OneWay,
        System
    }
}
