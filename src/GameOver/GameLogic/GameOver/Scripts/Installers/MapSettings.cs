/*
 * Binds the map's panels, the location database and the audio player. At install time it also
 * instantiates every location prefab listed in LocationsDb and binds each one under its Uid.
 */
using Survival.Map;
using Zenject;
using UnityEngine;

namespace Installers
{
   [CreateAssetMenu(fileName = "MapSettings", menuName = "Settings/Map", order = 0)]
   public class MapSettings : ScriptableObjectInstaller
   {
      [SerializeField] private SidePanel  _sidePanel;
      [SerializeField] private EventPanel _eventPanel;
      [SerializeField] private CameraPanel _mapCamPanel;
      [SerializeField] private LocationsDb _dataBase;

      public override void InstallBindings()
      {
         // FromComponentInNewPrefab instantiates the panel prefab when it is first resolved, and
         // AsSingle keeps that one copy.
         Container.Bind<SidePanel>().FromComponentInNewPrefab(_sidePanel).AsSingle();
         Container.Bind<EventPanel>().FromComponentInNewPrefab(_eventPanel).AsSingle();
         Container.Bind<CameraPanel>().FromComponentInNewPrefab(_mapCamPanel).AsSingle();
         Container.BindInstance(_dataBase);
         Container.Bind<Other.AudioPlayer>().FromComponentInHierarchy().AsSingle();
         
         foreach (var l in _dataBase.Locations)
         {
            // Instantiating through the container injects the new object's components. Its
            // LocationView is then bound under its Uid, so two prefabs sharing a Uid would create
            // two bindings under one id.
            GameObject obj      = Container.InstantiatePrefab(l);
            var        location = obj.GetComponent<LocationView>();
            string     uid      = location.Uid;
            Container.Bind<LocationView>().WithId(uid).FromInstance(obj.GetComponent<LocationView>()).AsCached();
            Acme.Helpers.GameObjectHelpers.Activate(obj);
         }
      }
   }
}
