/*
 * Asset-based installer that instantiates the UI prefabs: one shared link popup, one instance of
 * each description view prefab for DescriptionManager's list, and the station push listener.
 */
using System.Collections.Generic;
using InteractableDescription.Views;
using LocalPushNotification.StationPush;
using UnityEngine;
using Zenject;

namespace InteractableDescription.Installer
{

    [CreateAssetMenu(menuName = "Description/PrefabInstaller", fileName = "PrefabInstaller")]
    public class DescriptionPrefabInstaller : ScriptableObjectInstaller<DescriptionPrefabInstaller>
    {
        [SerializeField]
        private LinkObjectDescription _linkDescription;

        [SerializeField]
        private List<BaseDescription> _descriptions;

        [SerializeField]
        private StationPushListener _stationPush;

        public override void InstallBindings()
        {
            Container.Bind<LinkObjectDescription>().FromComponentInNewPrefab(_linkDescription).AsSingle();
            
            // Each prefab becomes its own binding, so DescriptionManager receives one instance per
            // listed prefab in its List<BaseDescription>.
            foreach (BaseDescription description in _descriptions)
            {
                Container.Bind<BaseDescription>()
                         .FromComponentInNewPrefab(description)
                         .WhenInjectedInto<DescriptionManager>();
            }

            // NonLazy creates the listener when the container starts, not on first request.
            Container.BindInterfacesAndSelfTo<StationPushListener>()
                     .FromComponentInNewPrefab(_stationPush)
                     .AsSingle().NonLazy();
        }
    }
}
