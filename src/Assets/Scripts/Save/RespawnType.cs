using System;

namespace Save
{
    /// <summary>
    /// Values are implicit 0–5 and System aliases 0. A switch cannot have case labels for both None
    /// and System, and ToString of 0 may return either name.
    /// </summary>
    [Serializable]
    public enum RespawnType
    {
        None,
        NewGame,
        Free,
        Video,
        Dublon,
        OneWay,
        // A death whose respawn is not chosen yet (saved as None): SaveGameManager.Load sends it to GameOver.
        System = None
    }
}
