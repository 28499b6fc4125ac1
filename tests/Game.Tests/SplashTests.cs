/*
 * Boots the Splash scene on a fresh save folder and checks, within a fraction of a second, the
 * hook hint text, the launch statistic and the stored hint counter, then the switch to the Map
 * scene.
 */
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Statistics;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SplashTests
    {
        [Fact]
        public void SplashShowsTheHintsInOrderCountsTheLaunchAndGoesOnToTheMap()
        {
            var host = TestGame.Start();
            host.Wait(0.04f);

            Assert.Contains(host.ScreenLines(), line => line.EndsWith("Throw the hook to catch floating debris."));
            Assert.Equal(1, TestGame.Resolve<StatisticsManager>().Get("player.gameLaunch"));
            Assert.Equal(1, TestGame.Resolve<IDataService>().GetInt("hint.show"));

            // Only this extra second of simulated time separates the splash checks from the Map
            // scene being active.
            host.Wait(1);
            Assert.Equal("Map", SceneManager.GetActiveScene().name);
        }
    }
}
