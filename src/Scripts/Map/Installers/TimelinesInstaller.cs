/*
 * Zenject installer asset that hands its inspector-assigned timeline array to MapCameraManager,
 * and to no other class, when the container installs bindings.
 */
using UnityEngine;
using UnityEngine.Timeline;
using Zenject;

namespace Survival.Map
{
    [CreateAssetMenu(menuName = "Timeline/Installer", fileName = "TimelinesInstaller")]
    public class TimelinesInstaller : ScriptableObjectInstaller
    {
        [SerializeField] private TimelineAsset[] _timelines;

        public override void InstallBindings()
        {
            Container
               .BindInterfacesAndSelfTo<TimelineAsset[]>()
               .FromInstance(_timelines)
               .WhenInjectedInto<MapCameraManager>();
        }
    }
}
