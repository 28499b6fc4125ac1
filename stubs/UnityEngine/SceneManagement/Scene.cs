// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle to a scene that SceneManager loaded.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unlike Unity's Scene, this stub has no == or != operators and no IsValid or isLoaded.
    /// </summary>
    public struct Scene
    {
        private readonly int _handle;

        internal Scene(int handle)
        {
            _handle = handle;
        }

        public string name
        {
            get { return SceneManager.NameOf(_handle) ?? string.Empty; }
        }

        public int buildIndex
        {
            get { return SceneManager.BuildIndexOf(name); }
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
