// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine). A load destroys every root object not marked
// DontDestroyOnLoad (Single mode), makes the scene active and calls the stand-in hook SceneBuilder(name), which builds it.
// LoadScene called during a frame takes effect after that frame's LateUpdate (as Unity loads on the next frame), outside a
// frame at once; LoadSceneAsync completes a few frames later, once allowSceneActivation is true.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private const int AsyncFrames = 3;

        public static Action<string> SceneBuilder;
        public static string[] ScenesInBuild;

        private static readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        private static readonly List<int> _loaded = new List<int>();
        private static readonly List<PendingLoad> _pending = new List<PendingLoad>();
        private static int _lastHandle;
        private static int _active;
        private static int _lastFrameEnded;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        private sealed class PendingLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
            public int ReadyFrame;
            public int QueuedFrame;
        }

        public static Scene GetActiveScene()
        {
            Hook();
            // Before the first load this gives a scene with handle 0, since handles start at 1,
            // whereas Unity always has a loaded active scene while playing.
            return new Scene(_active);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName))
            {
                return;
            }
            Hook();
            if (Time.frameCount > 0 && _lastFrameEnded == Time.frameCount - 1)
            {
                _pending.Add(new PendingLoad { Name = sceneName, Mode = mode, QueuedFrame = Time.frameCount, ReadyFrame = Time.frameCount });
                return;
            }
            Load(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName))
            {
                return null;
            }
            Hook();
            var operation = new AsyncOperation();
            _pending.Add(new PendingLoad
            {
                Name = sceneName,
                Mode = mode,
                Operation = operation,
                QueuedFrame = Time.frameCount,
                ReadyFrame = Time.frameCount + AsyncFrames
            });
            return operation;
        }

        internal static string NameOf(int handle)
        {
            return _names.TryGetValue(handle, out var name) ? name : null;
        }

        internal static int BuildIndexOf(string name)
        {
            return ScenesInBuild != null ? Array.IndexOf(ScenesInBuild, name) : -1;
        }

        private static bool CanLoad(string sceneName)
        {
            // While ScenesInBuild is null, any non-empty name passes this check, whereas Unity
            // always checks the name against the build settings.
            if (string.IsNullOrEmpty(sceneName) || (ScenesInBuild != null && BuildIndexOf(sceneName) < 0))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return false;
            }
            return true;
        }

        private static void Hook()
        {
            PlayerLoop.OnLateUpdate -= OnFrameEnd;
            PlayerLoop.OnLateUpdate += OnFrameEnd;
        }

        private static void OnFrameEnd()
        {
            _lastFrameEnded = Time.frameCount;
            _pending.RemoveAll(p => p.QueuedFrame > Time.frameCount);
            while (_pending.Count > 0 && _pending[0].ReadyFrame <= Time.frameCount)
            {
                var next = _pending[0];
                if (next.Operation != null && !next.Operation.allowSceneActivation)
                {
                    break;
                }
                _pending.RemoveAt(0);
                Load(next.Name, next.Mode);
                if (next.Operation != null)
                {
                    next.Operation.SetDone();
                }
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                PlayerLoop.DestroySceneObjects();
                _loaded.Clear();
            }
            var handle = ++_lastHandle;
            _names[handle] = sceneName;
            _loaded.Add(handle);
            if (mode == LoadSceneMode.Single || _active == 0)
            {
                _active = handle;
            }
            if (SceneBuilder != null)
            {
                SceneBuilder(sceneName);
            }
            sceneLoaded?.Invoke(new Scene(handle), mode);
        }
    }
}
