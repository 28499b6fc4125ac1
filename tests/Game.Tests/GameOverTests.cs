/*
 * Drives the GameOver scene through the test host and checks what it shows and what the respawn
 * choices save. Most tests plant a dead player record and run statistics, then reload the scene so
 * it reads them. Screen lines are matched by path and text. One test reaches the scene the long
 * way instead: it dies in a real game and then resumes from the map over the same save folder.
 */
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Containers;
using Save;
using Statistics.Signals;
using Survival.Controllers;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class GameOverTests
    {
        // Boots on the GameOver scene, then makes the player dead and loads the scene again over that record.
        private static Play.GameHost StartDead(string death, int dublons)
        {
            // The scene is started once so that PlayerManager, the data service and the statistics
            // signal can be resolved. Only the reload further down shows the planted record.
            var host = TestGame.Start("GameOver");
            var player = TestGame.Resolve<PlayerManager>().GetPlayerJson();
            player.IsDie = true;
            player.Death = death;
            player.Dublon = dublons;
            TestGame.Resolve<PlayerManager>().Save();
            TestGame.Resolve<IDataService>().SetInt("days.in.game", 4);
            TestGame.Resolve<StatisticsAdd>().Fire("player.enemyKills", 2);
            TestGame.Resolve<StatisticsAdd>().Fire("resource.collected.all", 35);
            // Loading the scene again after Save and the statistics fires lets it read the dead
            // record and the run figures. Half a second is then waited for the screen to fill.
            SceneManager.LoadScene("GameOver");
            host.Wait(0.5f);
            return host;
        }

        [Fact]
        public void StatisticsShowTheRunThenNextOffersRespawnAndAFreeRespawnGoesBackToTheGame()
        {
            var host = StartDead("Shark", 0);
            var screen = host.ScreenLines().ToList();
            Assert.Contains(screen, l => l.EndsWith("_heading: YOU WERE EATEN BY A SHARK"));
            // days.in.game was set to 4, and the game time is expected to read 3. The _sharkKills
            // line is expected to show the 2 fired on player.enemyKills.
            Assert.Contains(screen, l => l.EndsWith("_gameTime: 3"));
            Assert.Contains(screen, l => l.EndsWith("_sharkKills: 2"));
            Assert.Contains(screen, l => l.EndsWith("_resource: 35"));

            host.Click("_next");
            host.Wait(1);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("FreePanel/_hp: 50% Respawn"));

            host.Click("FreeButton");
            host.Wait(1);
            Assert.Equal(RespawnType.Free, TestGame.Resolve<PlayerManager>().LoadData().RespawnType);
            // Choosing the free respawn saves RespawnType.Free, clears the day count from the data
            // service and loads the Game scene.
            Assert.False(TestGame.Resolve<IDataService>().Has("days.in.game"));
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ADeathResumedBeforeARespawnIsChosenOpensGameOver()
        {
            // Both hosts below share this temporary folder, so the second start sees the death
            // that the first one saved.
            var saves = System.IO.Directory.CreateTempSubdirectory("raft").FullName;
            SaveGameManager.SandboxEnabled = false;
            var host = TestGame.Start("Game", saves);
            host.Wait(0.2f);
            TestGame.Scene.Resolve<Survival.Signals.Damage>().Fire("Shark", 100);
            host.Wait(1);

            // Pressing play on the map resumes a dead player who has not yet picked a respawn, so
            // GameOver opens instead of the game.
            host = TestGame.Start("Map", saves);
            host.Wait(0.1f);
            host.Click("_playButton");
            host.Wait(2);

            Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_heading: YOU WERE EATEN BY A SHARK"));
        }

        [Fact]
        public void DublonRespawnTakesItsPriceFromTheWalletAndSavesIt()
        {
            var host = StartDead("Hunger", 25);
            host.Click("_next");
            host.Wait(1);

            host.Click("DublonButton");

            var saved = TestGame.Resolve<PlayerManager>().LoadData();
            // 25 dublons less the price leaves 15, so the respawn costs 10. The record is read
            // straight after the click, with no wait.
            Assert.Equal(15, saved.Dublon);
            Assert.Equal(RespawnType.Dublon, saved.RespawnType);
        }

        [Fact]
        public void ADublonRespawnComesBackWithTheBackpackAndTheBeltThePlayerDiedWith()
        {
            var host = TestGame.StartGame();
            TestGame.Scene.Resolve<Survival.Signals.Damage>().Fire("Hunger", 100);
            host.Wait(1);
            host.Click("_next");
            host.Wait(1);

            host.Click("DublonButton");
            host.Click("DublonButton");
            host.Wait(1);

            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            // Plank and Hook are the first backpack and belt items a new player starts with, so
            // the revived player keeps what was carried at death.
            Assert.Equal("Plank", TestGame.Scene.ResolveId<IStorage>("backpack").Cells[0].Thing.Uid.Uid);
            Assert.Equal("Hook", TestGame.Scene.ResolveId<IStorage>("belt").Cells[0].Thing.Uid.Uid);
        }
    }
}
