/*
 * Starts the Map scene's main menu through TestGame and checks where its buttons lead. On a first
 * start, the privacy flag is saved and the play button reads NEW GAME. Play counts the intro video
 * once and loads Game out of sandbox mode. The sandbox button does nothing until the saved level
 * reaches 9.
 */
using Acme.Cloud.DataService.Interfaces;
using Play;
using Save;
using Survival.Controllers;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class MapTests
    {
        /// <summary>
        /// 0.1 s of frames lets the menu build its screen before a test reads or clicks it.
        /// </summary>
        private static GameHost StartMainMenu()
        {
            var host = TestGame.Start("Map");
            host.Wait(0.1f);
            return host;
        }

        // The first commit's ShowPrivacy saves "IsPermissionShow" before it reads it: the notice never opens.
        [Fact]
        public void TheFirstMainMenuOpensWithoutThePrivacyNotice()
        {
            var host = StartMainMenu();

            Assert.True(TestGame.Resolve<IDataService>().GetBool("IsPermissionShow"));
            Assert.DoesNotContain(host.ScreenLines(), line => line.Contains("_privacyUpdate"));
            Assert.Contains(host.ScreenLines(), line => line.EndsWith("_playButtonName: NEW GAME"));
        }

        [Fact]
        public void PlayShowsTheIntroVideoOnceAndLoadsTheGame()
        {
            var host = StartMainMenu();
            // Set first so that the check below shows Play turning sandbox mode off.
            SaveGameManager.SandboxEnabled = true;

            host.Click("_playButton");
            host.Wait(2);

            Assert.False(SaveGameManager.SandboxEnabled);
            Assert.Equal(1, TestGame.Resolve<IDataService>().GetInt("my.video.showed"));
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SandboxOpensFromLevelNineAndLoadsTheGameInSandboxMode()
        {
            var host = StartMainMenu();
            host.Click("_sandboxButton");
            host.Wait(1);
            Assert.Equal("Map", SceneManager.GetActiveScene().name);

            var players = TestGame.Resolve<PlayerManager>();
            players.GetPlayerJson().Level = 9;
            players.Save();
            host.Click("_sandboxButton");
            host.Wait(2);

            Assert.True(SaveGameManager.SandboxEnabled);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            // The flag is static and outlives this test, so it is cleared for the tests that
            // follow.
            SaveGameManager.SandboxEnabled = false;
        }
    }
}
