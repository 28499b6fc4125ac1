/*
 * Asset-based Zenject installer, created from the LocalPush/Settings menu, that binds its
 * serialized push settings instance for injection into LocalPushManager.
 */
using Push.Local;
using UnityEngine;
using Zenject;

namespace Installers
{
    [CreateAssetMenu(fileName = "LocalPushSettings", menuName = "LocalPush/Settings")]
    public class LocalPushSettingsInstaller : ScriptableObjectInstaller<LocalPushSettingsInstaller>
    {
        [SerializeField]
        private LocalPushManager.Settings _settings;

        public override void InstallBindings()
        {
            Container.BindInstance(_settings);
        }
    }
}
