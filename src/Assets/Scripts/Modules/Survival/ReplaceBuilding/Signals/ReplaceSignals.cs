/*
 * Keeps the replace-mode signals together and tracks in a static flag whether replace mode is
 * active. The Init signal sets the flag and the Reset signal clears it. When the level unloads,
 * every subscription made here is removed.
 */
using Construct.Model;
using LoadLevelManager.Signals;
using UnityEngine;

namespace Construct.Replace.Signals
{
    /// <summary>
    /// One instance is bound per container. Consumers reach the individual signals through its
    /// readonly fields.
    /// </summary>
    public class ReplaceSignals
    {
        public class Init : Zenject.Signal<Init> { }
        public class Craft : Zenject.Signal<Craft> { }
        public class Reset : Zenject.Signal<Reset> { }
        public class Rotate : Zenject.Signal<Rotate> { }
        public class Choose : Zenject.Signal<ConstructionInstance, Choose> { }
        public class Upgrade : Zenject.Signal<Upgrade> { }
        public class Remove : Zenject.Signal<Remove> { }
        public class Highlight : Zenject.Signal<bool, GameObject, Highlight> { }
        
        public readonly Init InitReplace;
        public readonly Choose ChooseReplace;
        public readonly Highlight HighLight;
        public readonly Reset ResetReplace;
        public readonly Rotate RotateBuilding;
        public readonly Upgrade UpgradeBuilding;
        public readonly Remove RemoveBuilding;
        public readonly Craft CraftBuilding;
        private readonly UnloadLevel _unloadLevel;
        
        /// <summary>
        /// This is static, so it can be read without an injected instance. It also keeps its last
        /// value across instances, because nothing here resets it on unload.
        /// </summary>
        public static bool IsReplace { get; private set; }
        
        public ReplaceSignals(
            Init init, 
            Reset reset, 
            Rotate rotate, 
            Craft craft,
            Remove remove,
            Upgrade upgrade,
            Choose choose,
            Highlight highLight,
            UnloadLevel unloadLevel)
        {
            InitReplace = init;
            ChooseReplace = choose;
            HighLight = highLight;
            ResetReplace = reset;
            RotateBuilding = rotate;
            CraftBuilding = craft;
            RemoveBuilding = remove;
            UpgradeBuilding = upgrade;
            
            InitReplace.Listen(OnInitReplace);
            ResetReplace.Listen(OnResetReplace);
            
            _unloadLevel = unloadLevel;
            _unloadLevel.Listen(OnUnloadLevel);
        }

        private void OnInitReplace()
        {
            IsReplace = true;
        }

        private void OnResetReplace()
        {
            IsReplace = false;
        }

        /// <summary>
        /// Only the three listeners added in the constructor are removed. The other signals are
        /// just held here, so there is nothing more to undo.
        /// </summary>
        private void OnUnloadLevel()
        {
            _unloadLevel.Unlisten(OnUnloadLevel);
            InitReplace.Unlisten(OnInitReplace);
            ResetReplace.Unlisten(OnResetReplace);
        }
    }
}
