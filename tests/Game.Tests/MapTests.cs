using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Play;
using Save;
using Services.Ads;
using Survival.Controllers;
using Survival.Map;
using Survival.MapEvents;
using Survival.Signals;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Game.Tests
{
    public class MapTests
    {
        private static GameHost StartMainMenu()
        {
            var host = TestGame.Start("Map");
            host.Wait(0.1f);
            host.Click("_accept");
            return host;
        }

        private static T Scene<T>() => Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();

        private static void Tap(Component target)
        {
            ExecuteEvents.ExecuteHierarchy(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        [Fact]
        public void PrivacyOpensOnTheFirstMainMenuAndAcceptIsKept()
        {
            var host = TestGame.Start("Map");
            host.Wait(0.1f);
            Assert.Contains(host.ScreenLines(), line => line.EndsWith("_privacyUpdate(Clone)/_accept"));

            host.Click("_accept");

            Assert.True(TestGame.Resolve<IDataService>().GetBool("IsPermissionShow"));
            Assert.Contains(host.ScreenLines(), line => line.EndsWith("_playButtonName: NEW GAME"));
        }

        [Fact]
        public void PlayShowsTheIntroVideoOnceAndLoadsTheGame()
        {
            var host = StartMainMenu();
            SaveGameManager.SandboxEnabled = true;

            host.Click("_playButton");
            host.Wait(2);

            Assert.False(SaveGameManager.SandboxEnabled);
            Assert.Equal(1, TestGame.Resolve<IDataService>().GetInt("my.video.showed"));
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SocialButtonOpensItsPage()
        {
            StartMainMenu();

            Tap(Object.FindObjectsOfType<SocialButton>().First().GetComponentInChildren<UnityEngine.UI.Button>());

            Assert.Equal("https://www.facebook.com/raftsurvival", Application.OpenedUrls.Last());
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
            SaveGameManager.SandboxEnabled = false;
        }

        [Fact]
        public void LocationMapShowsTheEventOfATappedIslandAndHomeStartsTheGame()
        {
            var host = StartMainMenu();
            Scene<WindowsController>().Window<MapManager, string>().Fire(null);
            host.Wait(1.2f);
            Assert.DoesNotContain(host.ScreenLines(), line => line.EndsWith("_titleText: Islands.Name"));

            host.Click("_zoomOutButton");
            host.Wait(1.2f);
            Tap(Object.FindObjectsOfType<MarkerView>().Single(m => m.Uid == "Islands").GetComponentInChildren<Survival.Widgets.UI.Button.UIWorldButton>());
            host.Wait(1.2f);
            Assert.Contains(host.ScreenLines(), line => line.EndsWith("_titleText: Islands.Name"));

            host.Click("_homeButton");
            host.Wait(2);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void IslandEventCostsDublonsEndsAfterAVideoAndGivesItsThreeRewards()
        {
            var host = StartMainMenu();
            Scene<WindowsController>().Window<MapManager, string>().Fire(null);
            host.Wait(1.2f);
            Scene<MapSignals.ZoomIn>().Fire(Scene<LocationFactory>().GetLocations().Single(l => l.Uid == "Islands"));
            var added = new List<string>();
            Scene<AddItem>().Listen((uid, count) => added.Add(uid));
            var players = TestGame.Resolve<PlayerManager>();
            players.GetPlayerJson().Dublon = 20;
            players.Save();
            AdNetwork.Answer = AdAnswer.Watched;
            try
            {
                host.Click("_action");
                var started = TestGame.Resolve<IDataService>().GetObject<EventsStarted>("Map.Events").List.Single();
                Assert.True(started.IsStart);
                Assert.Equal(20 - started.DublonPrice, players.GetPlayerJson().Dublon);

                host.Click("_speedUp");
                host.Wait(0.1f);
                host.Click("_getReward");
                host.Click("_take");
            }
            finally
            {
                AdNetwork.Answer = AdAnswer.NotAvailable;
            }

            Assert.Equal(3, added.Distinct().Count());
            Assert.DoesNotContain(TestGame.Resolve<IDataService>().GetObject<EventsStarted>("Map.Events").List, e => e.IsStart);
        }
    }
}
