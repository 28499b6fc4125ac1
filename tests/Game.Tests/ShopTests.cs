/*
 * Opens the Game scene through TestGame and works the bank window, the craft panel's mini shop,
 * the superbox, the mail, premium and settings interstitials. Each test sets the outcome first,
 * through AdNetwork.Answer, Store.SetPaidForTest or internet reachability, then clicks. Results
 * are read from the player's dublons, MailManager's messages, timers kept in IDataService as
 * ticks, the static ad and premium flags, and the lines host.ScreenLines reports. A new player
 * starts with 20 dublons, the base the money checks count from.
 */
using System;
using System.IO;
using System.Linq;
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using DefaultNamespace;
using DefaultNamespace.ModernShop.Mail;
using Installers;
using Play;
using Save;
using Services.Ads;
using Services.Billing;
using Survival.Controllers;
using UnityEngine;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The shop (bank window), purchases through the store stand-in, videos through the ad stand-in, the superbox,
    // the mail, premium and interstitials. The stand-ins' switches are reset after every test.
    public class ShopTests : IDisposable
    {
        /// <summary>
        /// Evaluated on every use, so it follows whichever game the last TestGame.Start opened.
        /// </summary>
        private static DiContainer Scene => TestGame.Scene;

        private static int Dublons => TestGame.Resolve<PlayerManager>().GetPlayerJson().Dublon;

        private static MailManager Mail => Scene.Resolve<MailManager>();

        private static GameHost OpenShop(string rubric = null)
        {
            SaveGameManager.SandboxEnabled = false;
            // Cleared before the game starts, so that the list holds only the ads this test's game
            // showed.
            AdNetwork.Shown.Clear();
            var host = TestGame.Start("Game");
            host.Wait(0.2f);
            host.Click("_bank");
            host.Wait(0.2f);
            // With a rubric name, that button is clicked once the bank is open; without one, the
            // shop stays on the rubric it opens with, BEST.
            if (rubric != null)
            {
                host.Click(rubric);
                host.Wait(0.2f);
            }

            return host;
        }

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards. The values set here
        /// are the ones other tests expect when they set nothing.
        /// </summary>
        public void Dispose()
        {
            AdNetwork.Answer = AdAnswer.NotAvailable;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Store.SetPaidForTest("special_offer", false);
            Store.SetPaidForTest("week_premium_subscription", false);

            // The game keeps "ads off" and "premium" in statics: a new player's game sets them back.
            TestGame.Start("Game").Wait(0.2f);
        }

        [Fact]
        public void TheBankButtonOpensTheShopOnItsBestRubricAndARubricButtonShowsItsCells()
        {
            var host = OpenShop();
            var screen = host.ScreenLines().ToList();
            // All six rubric buttons must be present, each named by its RUBRIC key.
            foreach (var rubric in new[] { "BEST", "MONEY", "RESOURCES", "FREE", "MAIL", "SKINS" })
            {
                Assert.Contains(screen, l => l.EndsWith("_prefabRubricButton(Clone)/_name: RUBRIC." + rubric));
            }

            Assert.Contains(screen, l => l.EndsWith("_soon: coming soon"));
            Assert.Contains(screen, l => l.EndsWith("_mailCounter: 0"));
            Assert.Contains(screen, l => l.EndsWith("_bigCell(Clone)/_name: BANK.IAP.SPECIAL"));
            Assert.Contains(screen, l => l.EndsWith("_bigCell(Clone)/_price: -"));

            // A rubric click replaces the cells: the money rubric shows the medium pack's 550, and
            // the special offer is gone.
            host.Click("RUBRIC.MONEY");
            screen = host.ScreenLines().ToList();
            Assert.Contains(screen, l => l.EndsWith("_smallCell(Clone)/_name: BANK.IAP.MEDIUM"));
            Assert.Contains(screen, l => l.EndsWith("_smallCell(Clone)/_counter: 550"));
            Assert.DoesNotContain(screen, l => l.Contains("BANK.IAP.SPECIAL"));
        }

        [Fact]
        public void AfterTheTutorialTheCraftPanelShowsTheMiniShop()
        {
            var dir = Directory.CreateTempSubdirectory("raft").FullName;
            // A save written before start, in which Quest12 is a started quest; this is the state
            // the test treats as after the tutorial.
            File.WriteAllText(Path.Combine(dir, FileDataService.FileName), "{ \"save.started.event.quests\": { \"Quests\": [\"Quest12\"] } }");
            SaveGameManager.SandboxEnabled = false;
            var host = TestGame.Start("Game", dir);
            // 3 s lets the saved quests load before the craft panel is opened.
            host.Wait(3);
            host.Click("_craftingButton");
            host.Wait(0.2f);

            var shop = host.ScreenLines().Where(l => l.Contains("_craftStudiedInfo(Clone)/_shopInCraft/_placeForLines/")).ToList();
            Assert.Contains(shop, l => l.EndsWith("_smallCell(Clone)/_name: BANK.IAP.RESOURCES"));
            Assert.Contains(shop, l => l.EndsWith("_smallCell(Clone)/_counter: 100"));

            // A new player again, so that the finished tutorial (a static) does not reach the next tests.
            TestGame.Start("Game").Wait(3);
            Assert.False(Quests.EventQuestStarter.TutorialDone);
        }

        [Fact]
        public void WithoutInternetBuyingAPackOnlySaysSo()
        {
            // Set before the game starts; Dispose puts it back to a local-network connection.
            Application.internetReachability = NetworkReachability.NotReachable;
            var host = OpenShop();
            host.Click("_button");
            host.Wait(0.2f);

            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_alertAttentionPopup(Clone)/_description: Popups.NoInternet.Description"));
            // Still the 20 a new player holds, and no mail: the purchase stopped before it began.
            Assert.Equal(20, Dublons);
            Assert.Equal(0, Mail.CountMessages());
        }

        [Fact]
        public void AnUnpaidPackGivesNothing()
        {
            // Nothing is marked paid, so the click must end with no popup, no dublons, no mail and
            // ads still on.
            var host = OpenShop();
            host.Click("_button");
            host.Wait(0.2f);

            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_alertAttentionPopup") || l.Contains("_uiPurchasePopup"));
            Assert.Equal(20, Dublons);
            Assert.Equal(0, Mail.CountMessages());
            Assert.False(AdvertiseShow.IsDisabled);
        }

        [Fact]
        public void APaidPackAddsItsDublonsMailsTheRestAndTurnsAdsOff()
        {
            // With special_offer marked paid, the same click completes the purchase.
            Store.SetPaidForTest("special_offer", true);
            var host = OpenShop();
            host.Click("_button");
            host.Wait(0.2f);

            // 20 + 500 = 520, read back through LoadData. The pack's canned food arrives as one
            // message of 5, and the shop's counter shows it.
            Assert.Equal(520, TestGame.Resolve<PlayerManager>().LoadData().Dublon);
            Assert.Equal("QuestCanned 5", string.Join(", ", Mail.GetMessages().Select(m => m.Item + " " + m.Quantity)));
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_mailCounter: 1"));
            Assert.True(AdvertiseShow.IsDisabled);
        }

        [Fact]
        public void AWatchedShopVideoGivesItsDublonsAndBlocksTheCellForTenSeconds()
        {
            // With the answer Watched, the video is paid out: 20 + 5 = 25 dublons.
            AdNetwork.Answer = AdAnswer.Watched;
            var host = OpenShop("RUBRIC.MONEY");
            host.Click("_button");
            host.Wait(0.2f);

            Assert.Equal(25, Dublons);
            Assert.Contains("Video:shop.DublonsForVideo", AdNetwork.Shown);
            // The cell then counts down 10 s before it can be used again.
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_smallCell(Clone)/_timerText: 10"));
        }

        [Fact]
        public void AnUnavailableVideoOpensVideoUnavailableAndGivesNothing()
        {
            // The answer is left at NotAvailable, so the video window is replaced by the
            // unavailable one.
            var host = OpenShop("RUBRIC.MONEY");
            host.Click("_button");
            host.Wait(0.2f);

            Assert.Contains(host.ScreenLines(), l => l.Contains("_videoUnavailable(Clone)/_takeButton"));
            Assert.Equal(20, Dublons);
        }

        [Fact]
        public void TheFreeCellGivesItsDublonsAndStartsItsHalfHourTimer()
        {
            var host = OpenShop("RUBRIC.FREE");
            host.Click("_button");
            host.Wait(0.2f);

            // 20 + 3 = 23 dublons.
            Assert.Equal(23, Dublons);
            // The timer's end is kept as DateTime ticks; 29 to 30 minutes from now allows for the
            // time the test itself took.
            var end = new DateTime(TestGame.Resolve<IDataService>().GetLong("EndTimer.FreeDublons"));
            Assert.InRange((end - DateTime.Now).TotalMinutes, 29, 30);
        }

        [Fact]
        public void TheResourcesVideoAsksFirstThenMailsOneOfItsThings()
        {
            AdNetwork.Answer = AdAnswer.Watched;
            var host = OpenShop("RUBRIC.RESOURCES");
            host.Click("_button");
            host.Wait(0.2f);
            // The first click only asks; no mail is made until the yes button.
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_yesNoPopup(Clone)/_description: Popups.ResourcesForVideo.Description"));
            Assert.Equal(0, Mail.CountMessages());

            host.Click("_yesButton");
            host.Wait(0.2f);

            var message = Assert.Single(Mail.GetMessages());
            // The game picks the thing and its count, so the test accepts either item in a
            // quantity from 1 to 3.
            Assert.Contains(message.Item, new[] { "QuestCanned", "QuestBottle" });
            Assert.InRange(message.Quantity, 1, 3);
        }

        [Fact]
        public void TheSuperboxOpensOnceAnHourAndItsPrizeGoesToTheWalletOrTheMail()
        {
            var host = OpenShop("RUBRIC.RESOURCES");
            host.Click("_superboxButton");
            host.Wait(0.2f);
            host.Click("_openButton");
            // 6 s lets the opening play out before the prize window is read.
            host.Wait(6);

            var prize = host.ScreenLines().Single(l => l.Contains("_superboxWindowReceivePrize(Clone)/_takeCell/_amountText: "));
            // The number after the line's last space; for example, "..._amountText: 7" gives 7.
            var amount = int.Parse(prize.Substring(prize.LastIndexOf(' ') + 1));
            host.Click("_onTakeButton");
            host.Wait(0.2f);

            var mail = Mail.GetMessages();
            // The prize goes one way or the other. With no message, dublons grew by the amount.
            // With one message, its quantity is the amount and dublons stay at 20.
            if (mail.Count == 0)
            {
                Assert.Equal(20 + amount, Dublons);
            }
            else
            {
                Assert.Equal(amount, Assert.Single(mail).Quantity);
                Assert.Equal(20, Dublons);
            }

            // The next opening is saved as ticks an hour ahead, and both the cell and the window
            // count down from 59:59.
            var next = new DateTime(TestGame.Resolve<IDataService>().GetLong("save.timer.superbox"));
            Assert.InRange((next - DateTime.Now).TotalMinutes, 59, 60);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_superBoxCell(Clone)/_timer: 59:59"));

            host.Click("_superboxButton");
            host.Wait(0.2f);
            var screen = host.ScreenLines().ToList();
            // Within the hour, the window shows its timer in place of the open button.
            Assert.DoesNotContain(screen, l => l.EndsWith("_superbox(Clone)/_openButton"));
            Assert.Contains(screen, l => l.EndsWith("_superbox(Clone)/_timerButton/Timer: 59:59"));
        }

        [Fact]
        public void TheSuperboxForDublonsTakesFiveAndSpinsTheRoulette()
        {
            var host = OpenShop("RUBRIC.RESOURCES");
            host.Click("_superboxButton");
            host.Wait(0.2f);
            host.Click("_dublonButton");
            host.Wait(0.2f);

            // 20 − 5 = 15, read back through LoadData, and the roulette's cells are on screen.
            Assert.Equal(15, TestGame.Resolve<PlayerManager>().LoadData().Dublon);
            Assert.Contains(host.ScreenLines(), l => l.Contains("_superboxWindowReceivePrize(Clone)/_placeForCells/_cellPrefab(Clone)"));
        }

        [Fact]
        public void TakingAMailMessagePutsItsThingInTheBackpack()
        {
            AdNetwork.Answer = AdAnswer.Watched;
            var host = OpenShop("RUBRIC.RESOURCES");
            // The same video-for-resources path as above, clicked through without waits, leaves
            // one message to take.
            host.Click("_button");
            host.Click("_yesButton");
            host.Click("_okButton");
            var message = Assert.Single(Mail.GetMessages());
            // The backpack is resolved by its Backpack id, and its count is taken before the
            // message is.
            var backpack = Scene.ResolveId<StackContainer>("Backpack");
            var before = backpack.Count(message.Item);

            host.Click("RUBRIC.MAIL");
            host.Wait(0.2f);
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_mailCell(Clone)/_name: " + message.Item + ".Name"));
            host.Click("_button");
            host.Wait(0.2f);

            Assert.Equal(0, Mail.CountMessages());
            // Taking the message empties the mail and adds its whole quantity to the backpack.
            Assert.Equal(before + message.Quantity, backpack.Count(message.Item));
            Assert.Contains(host.ScreenLines(), l => l.EndsWith("_emptyMailCell(Clone)/_description: NO MESSAGES"));
        }

        [Fact]
        public void APaidSubscriptionMakesThePlayerPremiumAndClosesTheWindow()
        {
            Store.SetPaidForTest("week_premium_subscription", true);
            var host = OpenShop();
            var premium = false;
            // Keeps the last value the premium signal sends.
            TestGame.Resolve<OnGetPremium>().Listen(value => premium = value);
            host.Click("_premiumBanner");
            host.Wait(0.2f);
            host.Click("_weekButton");
            host.Wait(0.2f);

            Assert.True(premium);
            Assert.True(SubscriptionManager.IsPremium);
            // A completed subscription closes the premium window.
            Assert.DoesNotContain(host.ScreenLines(), l => l.Contains("_premiumForShop(Clone)"));
        }

        [Fact]
        public void TheSettingsWindowShowsAnInterstitialUntilADublonRewardTurnsAdsOff()
        {
            AdNetwork.Answer = AdAnswer.Watched;
            SaveGameManager.SandboxEnabled = false;
            AdNetwork.Shown.Clear();
            var host = TestGame.Start("Game");
            host.Wait(0.2f);
            host.Click("_settingsButton");
            host.Wait(0.2f);
            // With ads still on, opening settings shows an interstitial, recorded in
            // AdNetwork.Shown.
            Assert.Contains("Insert:1:设置界面", AdNetwork.Shown);
            host.Click("_close");
            host.Wait(0.2f);

            // The watched money video pays dublons, which turns ads off; Shown is then cleared and
            // settings is opened a second time.
            host.Click("_bank");
            host.Click("RUBRIC.MONEY");
            host.Click("_button");
            host.Click("_okButton");
            host.Click("_close");
            host.Wait(0.2f);
            AdNetwork.Shown.Clear();
            host.Click("_settingsButton");
            host.Wait(0.2f);

            Assert.True(AdvertiseShow.IsDisabled);
            // With ads off, the second visit to settings shows nothing.
            Assert.Empty(AdNetwork.Shown);
        }
    }
}
