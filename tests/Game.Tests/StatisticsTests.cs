/*
 * Fires the increment signal twice and checks the happened signal reports the running total. It
 * then boots again on the same save folder to confirm that total is restored.
 */
using System.Collections.Generic;
using Statistics;
using Statistics.Signals;
using Xunit;

namespace Game.Tests
{
    public class StatisticsTests
    {
        [Fact]
        public void IncrementFiresHappenedWithTheTotalAndIsKeptForTheNextStart()
        {
            var saveDir = System.IO.Directory.CreateTempSubdirectory("raft").FullName;
            TestGame.Start("Splash", saveDir);
            var happened = new List<(string, int)>();
            TestGame.Resolve<StatisticsHappened>().Listen((key, total) => happened.Add((key, total)));

            TestGame.Resolve<StatisticsInc>().Fire("player.fishCaught");
            TestGame.Resolve<StatisticsInc>().Fire("player.fishCaught");

            // Only the last event is checked, because the second Fire reports the total 2 rather
            // than the step of 1.
            Assert.Equal(("player.fishCaught", 2), happened[happened.Count - 1]);
            // A second Start on the same saveDir boots the game again, so reading 2 here shows the
            // count outlived the restart.
            TestGame.Start("Splash", saveDir);
            Assert.Equal(2, TestGame.Resolve<StatisticsManager>().Get("player.fishCaught"));
        }
    }
}
