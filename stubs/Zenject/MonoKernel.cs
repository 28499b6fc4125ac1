// Stand-in for Zenject's MonoKernel, SceneKernel and ProjectKernel (Zenject 5) with the managers they own: on the
// context's object, it calls Initialize on the container's own IInitializables (a scene's at Start), then each frame
// Tick/LateTick/FixedTick from Unity's Update/LateUpdate/FixedUpdate, and on OnDestroy Dispose then LateDispose (in reverse binding order).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public abstract class MonoKernel : MonoBehaviour
    {
        private List<ITickable> _tickables = new List<ITickable>();
        private List<ILateTickable> _lateTickables = new List<ILateTickable>();
        private List<IFixedTickable> _fixedTickables = new List<IFixedTickable>();
        private List<IDisposable> _disposables = new List<IDisposable>();
        private List<ILateDisposable> _lateDisposables = new List<ILateDisposable>();
        private List<IInitializable> _initializables;
        private bool _initialized;
        private bool _disposed;

        internal void Initialize(DiContainer container)
        {
            Type self = GetType();
            List<IInitializable> initializables = container.ResolveLocal<IInitializable>(self);
            _tickables = container.ResolveLocal<ITickable>(self);
            _lateTickables = container.ResolveLocal<ILateTickable>(self);
            _fixedTickables = container.ResolveLocal<IFixedTickable>(self);
            _disposables = container.ResolveLocal<IDisposable>(self);
            _lateDisposables = container.ResolveLocal<ILateDisposable>(self);
            _initialized = true;
            _initializables = initializables;
            if (!(this is SceneKernel))
            {
                RunInitializables();
            }
        }

        // As in Zenject, a scene's IInitializables run at its kernel's Start, once the scene's objects are awake.
        public void Start()
        {
            if (this is SceneKernel)
            {
                RunInitializables();
            }
        }

        private void RunInitializables()
        {
            List<IInitializable> initializables = _initializables;
            _initializables = null;
            foreach (IInitializable initializable in initializables ?? new List<IInitializable>())
            {
                if (_disposed)
                {
                    return;
                }

                try
                {
                    initializable.Initialize();
                }
                catch (Exception e)
                {
                    throw new ZenjectException("Error occurred while initializing IInitializable with type '"
                        + initializable.GetType().Name + "': " + e.Message, e);
                }
            }
        }

        public virtual void Update()
        {
            if (!_initialized || _disposed)
            {
                return;
            }

            foreach (ITickable tickable in _tickables.ToArray())
            {
                if (_disposed)
                {
                    return;
                }

                tickable.Tick();
            }
        }

        public virtual void FixedUpdate()
        {
            if (!_initialized || _disposed)
            {
                return;
            }

            foreach (IFixedTickable tickable in _fixedTickables.ToArray())
            {
                if (_disposed)
                {
                    return;
                }

                tickable.FixedTick();
            }
        }

        public virtual void LateUpdate()
        {
            if (!_initialized || _disposed)
            {
                return;
            }

            foreach (ILateTickable tickable in _lateTickables.ToArray())
            {
                if (_disposed)
                {
                    return;
                }

                tickable.LateTick();
            }
        }

        public virtual void OnDestroy()
        {
            if (!_initialized || _disposed)
            {
                return;
            }

            _disposed = true;
            foreach (IDisposable disposable in Enumerable.Reverse(_disposables))
            {
                Run(disposable.Dispose, disposable, "disposing IDisposable");
            }

            foreach (ILateDisposable disposable in Enumerable.Reverse(_lateDisposables))
            {
                Run(disposable.LateDispose, disposable, "late-disposing ILateDisposable");
            }
        }

        private static void Run(Action action, object target, string what)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(new ZenjectException("Error occurred while " + what + " with type '" + target.GetType().Name + "'", e));
            }
        }
    }

    public class SceneKernel : MonoKernel
    {
    }

    public class ProjectKernel : MonoKernel
    {
    }
}
