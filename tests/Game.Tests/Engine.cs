using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts each test on a fresh engine, data folder and stand-in server, with the game's scenes registered.</summary>
    [Collection("Engine")]
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "angkot-tests", Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
            Host.Reset();
            Servers.StandInServer.Start();
            GameScenes.Register();
        }

        /// <summary>Runs frames until the condition holds (web replies arrive on other threads), at most the given game seconds.</summary>
        protected static bool RunUntil(Func<bool> condition, float seconds = 10f)
        {
            for (int i = 0; i < seconds / Host.FrameStep && !condition(); i++)
            {
                Host.Frame();
                System.Threading.Thread.Sleep(1);
            }
            return condition();
        }

        public virtual void Dispose()
        {
            Host.Reset();
            Servers.StandInServer.Stop();
        }
    }
}
