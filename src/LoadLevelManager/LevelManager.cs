using LoadLevelManager.Signals;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LoadLevelManager
{
    // Switches scenes: fires UnloadLevel so that the scene's managers save and let go, remembers the
    // scene being left (LastScene), then asks SceneManager for the new one.
    public class LevelManager
    {
        private readonly UnloadLevel _unloadLevel;

        public LevelManager(UnloadLevel unloadLevel)
        {
            _unloadLevel = unloadLevel;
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
            _unloadLevel.Fire();
        }
    }
}
