using LoadLevelManager.Signals;
using Other;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace LoadLevelManager
{
    // Switches scenes: fires UnloadLevel so that the scene's managers save and let go, remembers the
    // scene being left (LastScene), then asks SceneManager for the new one. The Loading overlay, which Loading.Run
    // puts under the scene's canvas, goes back to the project context first, so that it outlives the scene.
    public class LevelManager
    {
        private readonly UnloadLevel _unloadLevel;
        private readonly Loading _loading;

        public LevelManager(UnloadLevel unloadLevel, Loading loading)
        {
            _unloadLevel = unloadLevel;
            _loading = loading;
        }

        public string LastScene { get; private set; } = string.Empty;

        public void LoadScene(string name)
        {
            Unload(name);
            SceneManager.LoadScene(name);
        }

        public AsyncOperation LoadAsyncScene(string name)
        {
            Unload(name);
            return SceneManager.LoadSceneAsync(name);
        }

        private void Unload(string next)
        {
            LastScene = SceneManager.GetActiveScene().name;
            Debug.Log("[LevelManager] " + LastScene + " -> " + next);
            _loading.transform.SetParent(ProjectContext.Instance.transform);
            _unloadLevel.Fire();
        }
    }
}
