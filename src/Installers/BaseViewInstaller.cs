/*
 * Lets a ScriptableObject installer bind window prefabs the same way as scene installers, by
 * delegating to the shared BaseMonoInstaller.BindWindow.
 */
using Acme.Gui;
using Zenject;
using Object = UnityEngine.Object;

namespace Installers
{
    public abstract class BaseViewInstaller : ScriptableObjectInstaller
    {
        protected void BindInterfaceWindow<T>(T prefab)
            where T : Object
        {
            // The factory type decides how the window is made; the binding steps are the same for
            // both helpers.
            BaseMonoInstaller.BindWindow<T, UiInterfaceFactory<T>>(Container, prefab);
        }

        protected void BindControllWindow<T>(T prefab)
            where T : Object
        {
            BaseMonoInstaller.BindWindow<T, UiControllerFactory<T>>(Container, prefab);
        }
    }
}
