using System;

namespace Survival.Map
{
    // The view of a location on the map (raft, islands, house, temple, boat).
    public interface ILocationView
    {
        string Uid { get; }

        void Listen(Action onButton);

        void Unlisten();
    }
}
