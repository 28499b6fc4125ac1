/*
 * Starts two timers, one of 0.05 s and one of 600 s, and checks that only the short one fires the
 * end signal. It then boots again on the same save folder to confirm that the long timer's
 * remaining time was kept and the finished one reads 0.
 */
using System.Collections.Generic;
using System.Threading;
using Acme.Utils;
using Installers;
using Xunit;

namespace Game.Tests
{
    public class TimerTests
    {
        [Fact]
        public void TimerFiresEndGameTimerWhenItsTimeIsOverAndKeepsTheOthersSaved()
        {
            var save = System.IO.Directory.CreateTempSubdirectory("raft").FullName;
            var host = TestGame.Start(saveDir: save);
            host.Wait(0.04f);
            var ended = new List<int>();
            TestGame.Resolve<EndGameTimer>().Listen(ended.Add);
            var timer = TestGame.Resolve<GameTimer>();

            var shortOne = timer.Start(0.05f, false, true);
            var longOne = timer.Start(600, false, true);
            // The real 100 ms sleep outlasts the 0.05 s timer before the next simulated frames
            // run.
            Thread.Sleep(100);
            host.Wait(0.04f);

            Assert.Equal(new[] { shortOne }, ended);
            // The 590 to 600 range leaves room for the time already spent since the 600 s timer
            // began.
            Assert.InRange(timer.GetRemainingTime(longOne), 590, 600);

            TestGame.Start(saveDir: save).Wait(0.04f);
            Assert.InRange(TestGame.Resolve<GameTimer>().GetRemainingTime(longOne), 590, 600);
            Assert.Equal(0, TestGame.Resolve<GameTimer>().GetRemainingTime(shortOne));
        }
    }
}
