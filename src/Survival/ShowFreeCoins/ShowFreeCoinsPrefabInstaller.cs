/*
 * A scriptable installer asset, created from the Survival/ShowFreeCoins menu, that binds the
 * serialized free-coins panel through BindInterfaceWindow.
 */
using UnityEngine;

namespace Survival.ShowFreeCoins
{
    using Installers;

    [CreateAssetMenu(menuName = "Survival/ShowFreeCoins", fileName = "ShowFreeCoinsPrefabsInstaller")]
    public class ShowFreeCoinsPrefabInstaller : BaseViewInstaller
    {
        [SerializeField] private ShowFreeCoinsPanel _freeCoinsPanel;

        public override void InstallBindings()
        {
            BindInterfaceWindow(_freeCoinsPanel);
        }
    }
}
