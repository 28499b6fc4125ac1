/*
 * Resolves map locations from the Zenject container, using each uid as the binding id, and
 * remembers every one it creates.
 */
using System.Collections.Generic;
using Zenject;

namespace Survival.Map
{
    public class LocationFactory
    {
        private readonly DiContainer _container;

        readonly List<ILocation> _locations = new List<ILocation>();

        [Inject]
        public LocationFactory(DiContainer container)
        {
            _container = container;
        }
        
        public List<ILocation> GetLocations()
        {
            // Returns the live list, so later Create calls show up in it.
            return _locations;
        }

        public ILocation Create(string uid)
        {
            // Zenject throws if nothing is bound under this id.
            var location = _container.ResolveId<ILocation>(uid);
            _locations.Add(location);
            return location;
        }
    }
}
