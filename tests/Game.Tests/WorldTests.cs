/*
 * Each test boots the Game scene on its own temporary save folder through TestGame.StartGame,
 * drives it with clicks, keys and simulated waits, and checks the result through the screen text,
 * the Unity log, the saved data, the scheduled notifications or scene objects. Screen checks go
 * through Shows, which matches the end of any printed screen line, so one suffix can target a
 * popup path, a label or its text. Log captures the analytics lines written while an action runs.
 * Scene resolves from the active scene's container, while TestGame.Resolve reaches project-wide
 * services that persist across scene loads.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Localization.Enums;
using Construct.Controllers;
using Construct.Model;
using Containers;
using DefaultNamespace;
using Observer;
using Other;
using Other.WorldTime;
using Play;
using Push.Local;
using Save;
using Services.Push;
using Setting.Models;
using Survival.Components;
using Survival.Controllers;
using Survival.PhotoMode;
using Survival.Scales.Interfaces;
using Survival.Signals;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // Pause and settings, new game, analytics, local notifications, popups, messages, day and night, floating
    // debris and photo mode, in the Game scene.
    public class WorldTests
    {
        /// <summary>
        /// Uses StartGame's default 0.2 s wait, so each test begins after the first frames of the
        /// Game scene have run.
        /// </summary>
        private static GameHost Start() => TestGame.StartGame();

        private static DiContainer Scene => TestGame.Scene;

        /// <summary>
        /// Matches by suffix, so "_share" is true for any line ending in that name, whatever path
        /// or text comes before it.
        /// </summary>
        private static bool Shows(GameHost host, string end) => host.ScreenLines().Any(l => l.EndsWith(end));

        /// <summary>
        /// Returns the text of every Unity log message written while act runs, which is how the
        /// tests see the "[Analytics]" lines.
        /// </summary>
        private static List<string> Log(System.Action act)
        {
            var lines = new List<string>();
            Application.LogCallback add = (text, trace, type) => lines.Add(text);
            Application.logMessageReceived += add;
            try
            {
                act();
            }
            finally
            {
                // Unhooking in finally keeps the handler from outliving this call even when act
                // throws, so later tests do not feed a stale list.
                Application.logMessageReceived -= add;
            }

            return lines;
        }

        [Fact]
        public void TheSettingsButtonPausesTheGameAndCloseSavesTheSettings()
        {
            var host = Start();
            // WorldTime is the observer used to tell whether the game clock moves while paused.
            var time = Scene.Resolve<ObserverManager>().GetObserver<float>("WorldTime");

            host.Click("_settingsButton");
            var before = time.Value;
            host.Wait(0.5f);
            // Half a second of waiting leaves the clock unchanged, which is the proof that opening
            // settings paused it.
            Assert.Equal(before, time.Value);
            host.Click("_vibrationOff");
            host.Click("_graphicsOn");
            host.Click("_language");
            host.Click("_close");
            host.Wait(1.2f);

            // The settings are read back from the data service under "Settings.All", so they are
            // checked as stored rather than as shown.
            var saved = TestGame.Resolve<IDataService>().GetObject<GameSettings.InnerSettings>("Settings.All");
            Assert.True(saved.Vibration);
            Assert.False(saved.CellShader);
            Assert.Equal(Language.EN, (Language)saved.Language);
            Assert.False(Shows(host, "_pause(Clone)/_close"));
            // After closing and waiting 1.2 s the clock has moved past its paused value, so the
            // game runs again.
            Assert.True(time.Value > before);
        }

        [Fact]
        public void MainMenuAsksFirstThenLoadsTheMapWherePlayLoadsTheGameAgain()
        {
            var host = Start();
            host.Click("_settingsButton");
            host.Click("_mainMenuButton");
            // The popup header is matched in capitals, as it is printed on screen.
            Assert.True(Shows(host, "_yesNoPopup(Clone)/_header: MAIN MENU"));

            host.Click("_noButton");
            // Answering no removes the popup but leaves the pause menu open.
            Assert.False(Shows(host, "_yesNoPopup(Clone)/_yesButton"));
            Assert.True(Shows(host, "_pause(Clone)/_mainMenuButton"));

            host.Click("_mainMenuButton");
            host.Click("_yesButton");
            host.Wait(0.5f);
            Assert.Equal("Map", SceneManager.GetActiveScene().name);

            host.Click("_playButton"); // the second scene change through the one Loading of the project context
            host.Wait(2);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AlertsShowThePopupTextsAndOneButtonClosesThem()
        {
            var host = Start();
            host.Click("_settingsButton");
            host.Click("_restorePurchases");
            Assert.True(Shows(host, "_description: Popups.RestorePurchases.Description"));

            host.Click("_okButton");
            Assert.False(Shows(host, "_description: Popups.RestorePurchases.Description"));
            Assert.True(Shows(host, "_pause(Clone)/_close"));

            // Opens the alert popup directly with the key "NotEnoughSpace", without going through
            // a game action.
            Scene.Resolve<WindowsController>().Window<Survival.Windows.AlertPopupManager, string>().Fire("NotEnoughSpace");
            // The header is printed as the upper-cased key, while the description is the
            // translated text.
            Assert.True(Shows(host, "_alertPopup(Clone)/_header: POPUPS.NOTENOUGHSPACE.HEADER"));
            Assert.True(Shows(host, "_alertPopup(Clone)/_description: Not enough space in the backpack"));
            host.Click("_alertPopup(Clone)/_closeButton");
            Assert.False(Shows(host, "_alertPopup(Clone)/_closeButton"));
        }

        [Fact]
        public void NewGameStartsAFreshRaftAndKeepsTheDublons()
        {
            var host = Start();
            var players = TestGame.Resolve<PlayerManager>();
            players.GetPlayerJson().Dublon = 50;
            Scene.Resolve<AddItem>().Fire("Scrap", 3);
            // Removing one of the thatch foundations, adding 3 Scrap and setting 50 dublons makes
            // the old state differ from a fresh start.
            Scene.Resolve<Builder>().RemoveObject(Object.FindObjectsOfType<ConstructionInstance>().First(c => c.Element == "ThatchFoundation"));

            host.Click("_settingsButton");
            host.Click("_newGame");
            Assert.True(Shows(host, "_yesNoPopup(Clone)/_description: Start a new game? The raft and the items will be lost."));
            var log = Log(() =>
            {
                host.Click("_yesButton");
                host.Wait(0.5f);
            });

            Assert.Contains("[Analytics] player.respawn {type=NewGame}", log);
            // Nine foundations afterwards, though one was removed, shows that the raft was rebuilt
            // rather than kept.
            Assert.Equal(9, Object.FindObjectsOfType<ConstructionInstance>().Count(c => c.Element == "ThatchFoundation"));
            // The first six backpack cells hold five starter stacks and an empty sixth cell shown
            // as "-"; the Scrap added before is gone.
            Assert.Equal("Plank 4, Rope 2, Thatch 4, QuestCanned 2, QuestBottle 2, -",
                string.Join(", ", Scene.ResolveId<IStorage>("backpack").Cells.Take(6).Select(c => c.Thing == null ? "-" : c.Thing.Uid.Uid + " " + c.Quantity)));
            // The dublons set on the player record survive the new game, and the player is no
            // longer counted as new.
            Assert.Equal(50, players.GetPlayerJson().Dublon);
            Assert.False(players.IsNewPlayer);
        }

        [Fact]
        public void EscapeQuitsTheGameAndSchedulesTheLocalNotifications()
        {
            var host = Start();
            // Cancelling first leaves only the notifications scheduled by the Escape key.
            Notifications.CancelAll();

            host.Key("Escape");

            Assert.True(Application.IsQuitRequested);
            var pushes = Notifications.Scheduled.ToList();
            // The range 114 to 199 holds five ids, 114 to 122 in steps of two, each titled with
            // the product name; the range 200 to 249 holds ten.
            var coins = pushes.Where(p => p.Id >= 114 && p.Id < 200).ToList();
            Assert.Equal(new[] { 114, 116, 118, 120, 122 }, coins.Select(p => p.Id));
            Assert.All(coins, p => Assert.Equal(Application.productName, p.Title));
            Assert.Equal(10, pushes.Count(p => p.Id >= 200 && p.Id < 250));
        }

        [Fact]
        public void ComingBackCancelsTheNotificationsAndATapReachesThePushManager()
        {
            Start();
            Notifications.CancelAll();

            // Pausing the application schedules notifications and resuming clears them all.
            PlayerLoop.SendApplicationPause(true);
            Assert.NotEmpty(Notifications.Scheduled);
            PlayerLoop.SendApplicationPause(false);
            Assert.Empty(Notifications.Scheduled);

            Scene.Resolve<AdvertiseShow>().IsAdvertiseShowNow = true;
            PlayerLoop.SendApplicationPause(true);
            // While an advert is marked as showing, pausing schedules nothing.
            Assert.Empty(Notifications.Scheduled);

            var opened = 0;
            PushManager.OnLocalOpened = id => opened = id;
            Notifications.Open(114);
            // The hook is cleared right after the tap so no other test receives these callbacks.
            PushManager.OnLocalOpened = null;
            Assert.Equal(114, opened);
        }

        [Fact]
        public void GainedItemsRunDownTheConsoleAndFade()
        {
            var host = Start();
            Scene.Resolve<AddItem>().Fire("Plank", 2);
            Scene.Resolve<AddItem>().Fire("Rope", 1);
            host.Wait(0.5f);

            // Items appear as console rows in the order they were added, Plank as Element0 and
            // Rope as Element1.
            Assert.True(Shows(host, "_console(Clone)/Element0/_label: <color=white>2 x Plank.Name</color>"));
            Assert.True(Shows(host, "_console(Clone)/Element1/_label: <color=white>1 x Rope.Name</color>"));
            host.Wait(2);
            // Two more seconds later the first row is no longer shown.
            Assert.False(Shows(host, "_console(Clone)/Element0/_label: <color=white>2 x Plank.Name</color>"));
        }

        [Fact]
        public void EventMessagesAndTextMessagesShowThenHide()
        {
            var host = Start();
            var events = Object.FindObjectOfType<Survival.Views.EventsMessage.EventsMessageView>();
            Scene.Resolve<EventMessage>().Fire("HookNotEnoughDistance", Survival.Windows.EventMessageType.Timer);
            Scene.Resolve<TextMessageSignals>().Show.Fire("Quest.Message.Quest1", null);
            host.Wait(1);

            Assert.True(Shows(host, "EventsMessageView/_text1: EventMessage.HookNotEnoughDistance"));
            // Full alpha means the event message is visible after one second.
            Assert.Equal(1f, events.GetComponentInChildren<CanvasGroup>().alpha);
            Assert.True(Shows(host, "UITextMessage/_text: Quest.Message.Quest1"));
            var text = Object.FindObjectOfType<Survival.Views.TextMessage.UITextMessage>().GetComponentInChildren<CanvasGroup>();
            Assert.Equal(1f, text.alpha);

            Scene.Resolve<TextMessageSignals>().Hide.Fire();
            host.Wait(8);
            // Eight seconds after Hide both canvas groups are at 0; the event message was never
            // hidden by a call, so it fades by itself.
            Assert.Equal(0f, text.alpha);
            Assert.Equal(0f, events.GetComponentInChildren<CanvasGroup>().alpha);
        }

        [Fact]
        public void TappingAnEmptyEquipmentCellShowsItsHintAndASecondTapClosesIt()
        {
            var host = Start();
            host.Click("_backpackButton");
            host.Wait(0.2f);

            host.Click("_itemsRight/_prefab(Clone)");
            host.Wait(0.2f);
            // Tapping the first empty cell of the right-hand column opens the hint for the hat
            // slot.
            Assert.True(Shows(host, "_hintStatusView(Clone)/Left/_header: Hint.Header.Hat"));

            host.Click("_itemsRight/_prefab(Clone)");
            // The same tap again closes the hint, with no wait needed.
            Assert.False(Shows(host, "_hintStatusView(Clone)/Left/_header: Hint.Header.Hat"));
        }

        [Fact]
        public void DaysPassOnTheHudAndAreSaved()
        {
            var host = Start();
            // The HUD starts on day 1.
            Assert.True(Shows(host, "_daysView(Clone)/_amountDays: 1"));

            host.Wait(8);

            // Eight seconds of simulated time are enough to reach day 2, and the count is stored
            // under "days.in.game".
            Assert.True(Shows(host, "_daysView(Clone)/_amountDays: 2"));
            Assert.Equal(2, TestGame.Resolve<IDataService>().GetInt("days.in.game"));
        }

        [Fact]
        public void TheSunSetsTheHourAndRainDimsIt()
        {
            var host = Start();
            var hour = Scene.Resolve<ObserverManager>().GetObserver<int>("Hour");
            // The game starts at hour 7.
            Assert.Equal(7, hour.Value);
            host.Wait(1);
            // After one second the "Time" characteristic holds the same whole hour as the Hour
            // observer.
            Assert.Equal(hour.Value, (int)Scene.Resolve<ICharacteristicManager>().GetCharacteristic("Time").Value);

            var clouds = Object.FindObjectOfType<Clouds>();
            // Waits up to 600 steps of 0.1 s, or 60 simulated seconds, stopping as soon as it
            // rains; TestGame.Start seeds Random with 0, so the weather follows the same course on
            // every run.
            for (var i = 0; i < 600 && !clouds.IsRain(); i++)
            {
                host.Wait(0.1f);
            }

            Assert.True(clouds.IsRain());
            host.Wait(0.05f);
            // The light intensity is compared exactly with 0.28 once rain has begun.
            Assert.Equal(0.28f, Object.FindObjectOfType<Sun>().GetComponent<Light>().intensity);
        }

        [Fact]
        public void DebrisSpawnsBesideTheRaftDriftsAwayAndIsCounted()
        {
            var host = Start();
            // Twelve seconds give the pool time to spawn floating debris.
            host.Wait(12);

            var items = Object.FindObjectOfType<PoolManager>().GetComponentsInChildren<FloatingItemComponent>();
            Assert.NotEmpty(items);
            // Every spawned item is one of the four materials listed.
            Assert.All(items, i => Assert.Contains(i.GetComponent<PickableComponent>().Uid, new[] { "Plank", "Thatch", "Plastic", "Scrap" }));
            var z = items[0].Position.z;
            host.Wait(1);
            // A smaller z after one second is what drifting away means here.
            Assert.True(items[0].Position.z < z);
            // The saved floating counter shows the debris also reached the data service.
            Assert.True(TestGame.Resolve<IDataService>().GetInt("save.count.floating") > 0);
        }

        [Fact]
        public void TheDolphinSwimsPastTheRaftOnItsOwn()
        {
            var host = Start();
            var dolphin = Object.FindObjectOfType<Dolphin>().transform;
            var z = dolphin.position.z;

            host.Wait(5);

            Assert.True(dolphin.position.z > z);
            // The dolphin moves only along z; its x and y stay at -7 and -2.
            Assert.Equal(new Vector2(-7, -2), new Vector2(dolphin.position.x, dolphin.position.y));
        }

        [Fact]
        public void PhotoModeTakesAPhotoOffersItAndGivesTheGameBack()
        {
            var host = Start();
            var log = Log(() =>
            {
                Scene.Resolve<WindowsController>().Window<PhotoModeManager>().Fire();
                host.Wait(0.2f);
                host.Click("_action");
                host.Wait(0.2f);
            });

            Assert.Contains("[Analytics] game.photo {open=}", log);
            Assert.Contains("[Analytics] game.photo {create=}", log);
            // The photo is written as raft.jpg in the persistent data path, which is the temporary
            // save folder TestGame.Start set for this test.
            Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/raft.jpg"));
            Assert.True(Shows(host, "_share"));
            host.Click("_close");
            host.Click("_home");
            Assert.False(Shows(host, "_share"));
            // After close and home the photo mode camera object no longer exists.
            Assert.False(Object.FindObjectOfType<Survival.PhotoMode.Camera.CameraManager>() != null);

            // Loading Map directly leaves the Game scene, after which the "PhotoMode.Camera" key
            // is present in the data service.
            SceneManager.LoadScene("Map");
            host.Wait(0.2f);
            Assert.True(TestGame.Resolve<IDataService>().Has("PhotoMode.Camera"));
        }
    }
}
