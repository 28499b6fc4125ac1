// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle to a scene that SceneManager loaded.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly int _handle;

        internal Scene(int handle)
        {
            _handle = handle;
        }

        public int handle
        {
            get { return _handle; }
        }

        public string name
        {
            get { return SceneManager.NameOf(_handle) ?? string.Empty; }
        }

        public string path
        {
            get { return IsValid() ? "Assets/Scenes/" + name + ".unity" : string.Empty; }
        }

        public int buildIndex
        {
            get { return SceneManager.BuildIndexOf(name); }
        }

        public bool isLoaded
        {
            get { return SceneManager.IsLoaded(_handle); }
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public bool IsValid()
        {
            return SceneManager.NameOf(_handle) != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            if (!isLoaded)
            {
                return new GameObject[0];
            }
            return PlayerLoop.Roots.Where(go => go && !PlayerLoop.IsDontDestroyOnLoad(go)).ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            rootGameObjects.AddRange(GetRootGameObjects());
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs._handle == rhs._handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs._handle != rhs._handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene scene && scene._handle == _handle;
        }

        public override int GetHashCode()
        {
            return _handle;
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
