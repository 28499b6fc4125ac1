using System.IO;
using Play;
using UnityEngine;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Starts the game through the same code as play/, on an empty save folder of its own.
    public static class TestGame
    {
        /// <summary>
        /// Each call throws away the previous game. A new temp folder means a new player; passing
        /// an earlier saveDir restarts on that save.
        /// </summary>
        public static GameHost Start(string scene = "Splash", string saveDir = null)
        {
            // Stops the objects of the previous game from running in this one.
            PlayerLoop.Reset();
            // A fixed seed, so random rolls repeat from run to run.
            UnityEngine.Random.InitState(0);
            Application.SetPersistentDataPath(saveDir ?? Directory.CreateTempSubdirectory("raft").FullName);
            // A new writer for each game, so screen output never mixes two games.
            Output = new StringWriter();
            var host = new GameHost(Output);
            host.Boot(scene);
            return host;
        }

        // A new player in the Game scene, one frame loop in.
        public static GameHost StartGame(float wait = 0.2f)
        {
            Save.SaveGameManager.SandboxEnabled = false;
            var host = Start("Game");
            host.Wait(wait);
            return host;
        }

        public static StringWriter Output { get; private set; }

        public static DiContainer Scene => Object.FindObjectOfType<SceneContext>().Container;

        public static T Resolve<T>() => ProjectContext.Instance.Container.Resolve<T>();
    }
}
