/*
 * Checks the engine host in two ways: OnyxCron runs driven by Host.Run's time, and the Play
 * console program fed scripted commands on standard input, with its output captured.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HostTests : EngineTest
    {
        [Fact]
        public void OnyxCronRunsAfterEachDelayAndStopsWhenDestroyed()
        {
            var cron = new GameObject("Cron").AddComponent<OnyxCron>();
            int capped = 0, forever = 0;
            cron.CreateCron(() => capped++, 2, 3, true);
            var routine = cron.CreateCron(() => forever++, 1, -1, false);
            // With true the action runs once at creation. The 2 is its delay and the 3 caps it, so
            // capped reads 1, then 2 at 2.1 seconds, and holds at 3 after that.
            Assert.Equal(1, capped);
            Host.Run(2.1f);
            Assert.Equal(2, capped);
            Assert.Equal(2, forever);
            Host.Run(10f);
            Assert.Equal(3, capped);
            // -1 leaves the run uncapped. 12.1 seconds at a one-second delay gives 11 or 12 runs,
            // depending on where frames fall.
            Assert.InRange(forever, 11, 12);
            int stopped = forever;
            cron.DestroyCron(routine);
            Host.Run(3f);
            Assert.Equal(stopped, forever);
        }

        [Fact]
        public void PlayAnswersWaitAndQuit()
        {
            var output = new StringWriter();
            var stdout = Console.Out;
            Console.SetIn(new StringReader("wait 1\nquit\nwait 5\n"));
            Console.SetOut(output);
            try { Assert.Equal(0, Play.Program.Main(new string[0])); }
            finally { Console.SetOut(stdout); }
            Assert.Contains("> wait 1", output.ToString());
            Assert.DoesNotContain("> wait 5", output.ToString());
            Assert.True(Time.time >= 1f);
        }
    }
}
