/*
 * Fills the install hooks of a mono installer: it registers SubscriptionManager as an eagerly
 * created singleton under its own type and its interfaces, binds the scene's Hints object,
 * initializes it, and leaves the signal and window hooks empty.
 */
using Construct.Model;
using DamageSystem.HealthBar;
using EnemyNotificationSystem.Static;
using InteractableInterface.View;
using InteractionObjects.Windows.View;
using MainScreen;
using Survival;
using Survival.Controllers;
using Survival.Hints;
using Survival.Views;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;

namespace Installers
{
    public class SplashInstaller : BaseMonoInstaller
    {
        [SerializeField] private Hints _hints;
                
        #region Unity
        
        protected override void InstallManagers()
        {
            Container.BindInterfacesAndSelfTo<SubscriptionManager>().AsSingle().NonLazy();                                           
        }
        
        protected override void InstallOthers()
        {
            // Initialize runs during installation, right after binding. If _hints is not assigned
            // in the inspector, a NullReferenceException stops installation.
            Container.BindInstance(_hints).AsSingle();
            _hints.Initialize();
        }

        #endregion

        #region Debug

        /// <summary>
        /// Adds a "Clear" entry to the component's context menu in the inspector. It erases every
        /// PlayerPrefs key and writes the empty store to disk.
        /// </summary>
        [ContextMenu("Clear")]
        private void ClearPrefs()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        #endregion

        protected override void InstallSignals()
        {
            
        }

        protected override void InstallWindows()
        {
            
        }
    }
}
