/*
 * Asset holding the map's location prefabs and marker prefab; MapSettings reads Locations to
 * instantiate and bind each location.
 */
using Survival.Map;
using UnityEngine;

namespace Installers
{
   [CreateAssetMenu(fileName = "MapSettings", menuName = "Settings/Map settings", order = 0)]
   public class LocationsDb : ScriptableObject
   {
      [SerializeField] private LocationView[] _locations;
      [SerializeField] private MarkerView     _markerPrefab;

      public LocationView[] Locations =>  _locations;
      public MarkerView    MarkerPrefab => _markerPrefab;
   }
}
