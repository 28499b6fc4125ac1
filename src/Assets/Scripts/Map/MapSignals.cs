/*
 * Zenject signal types for the map. ZoomIn carries a location, LookAt a location uid, LevelUp an
 * int and BuildingsChange a string list, and the rest carry nothing.
 */
using System.Collections.Generic;
using Zenject;

namespace Survival.Map
{
    public class MapSignals
    {
        public class LookAt : Signal<string,LookAt>{}
        
        public class ZoomIn : Signal<ILocation,ZoomIn>{}
        
        public class ZoomOut : Signal<ZoomOut>{}
        
        public class Raft : Signal<Raft>{}
        
        public class Misclick : Signal<Misclick>{}
        
        public class LevelUp : Signal<int,LevelUp>{}
        
        public class BuildingsChange : Signal<List<string>,BuildingsChange>{}
    }
}
