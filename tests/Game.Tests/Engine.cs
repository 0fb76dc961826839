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

        protected static ClickerManager Clicker { get { return ClickerManager.Instance; } }
        protected static UIManager UI { get { return UIManager.Instance; } }
        protected static long Coins { get { return long.Parse((Clicker.CoinTimesTen / 1000).ToString()); } }
        protected static string Text(string path) { return Host.Find(path).GetComponent<UnityEngine.UI.Text>().text; }
        protected static bool Active(string path) { return Host.Find(path).activeInHierarchy; }
        protected static int Count(string log) { return Host.Log.FindAll(l => l.Contains(log)).Count; }

        protected static void Click(string path)
        {
            Assert.True(Host.Click(Host.Find(path)), path);
            Host.Frame();
        }

        /// <summary>Loads the Game scene (setup runs between its Awake and Start) and closes the announcement that opens at every start.</summary>
        protected static void Start(Action setup = null)
        {
            Host.LoadScene("Game");
            if (setup != null) setup();
            Host.Frame();
            Click("Canvas/AnnouncementPanel/CloseButton");
        }

        public virtual void Dispose()
        {
            Host.Reset();
            Servers.StandInServer.Stop();
        }
    }
}
