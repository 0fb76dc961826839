using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts each test on a fresh engine, data folder and stand-in server, with the game's scenes registered
    /// and a fixed random seed (Onet boards, the tako's offer), so every run plays the same.
    /// </summary>
    [Collection("Engine")]
    public abstract class EngineTest : IDisposable
    {
        protected static readonly Vector2 Above = new Vector2(360, 700);
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "angkot-tests", Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
            Host.Reset();
            UnityEngine.Random.InitState(0);
            Servers.StandInServer.Start();
            GameScenes.Register();
        }

        /// <summary>Runs frames until the condition holds, at most the given game seconds (each frame waits for the web replies in flight).</summary>
        protected static bool RunUntil(Func<bool> condition, float seconds = 10f)
        {
            for (int i = 0; i < seconds / Host.FrameStep && !condition(); i++) Host.Frame();
            return condition();
        }

        protected static ClickerManager Clicker { get { return ClickerManager.Instance; } }
        protected static UIManager UI { get { return UIManager.Instance; } }
        protected static long Coins { get { return long.Parse((Clicker.CoinTimesTen / 1000).ToString()); } }
        protected static string Scene { get { return SceneManager.GetActiveScene().name; } }
        protected static string Text(string path) { return Host.Find(path).GetComponent<UnityEngine.UI.Text>().text; }
        protected static bool Active(string path) { return Host.Find(path).activeInHierarchy; }
        protected static int Count(string log) { return Host.Log.FindAll(l => l.Contains(log)).Count; }
        protected static void Give(long coins) { Clicker.AddIncome(coins * 1000); }

        protected static void Click(string path)
        {
            Assert.True(Host.Click(Host.Find(path)), path);
            Host.Frame();
        }

        /// <summary>One tap above the bottom strip; returns the coins it paid.</summary>
        protected static long Tap()
        {
            long before = Coins;
            Host.Touch(Above);
            Host.Frame();
            Host.Frame();
            return Coins - before;
        }

        /// <summary>Moves the saved leave time back, as a player away that long; rate is the saved passive rate (x1000).</summary>
        protected static void Away(int seconds, string rate)
        {
            ObscuredPrefs.SetInt("tap_offtime", (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds - seconds);
            ObscuredPrefs.SetString("tap_gpi10", rate);
        }

        /// <summary>Loads the Game scene (setup runs between its Awake and Start) and closes the announcement that opens at every start.</summary>
        protected static void Start(Action setup = null)
        {
            Host.LoadScene("Game");
            if (setup != null) setup();
            Host.Frame();
            Click("Canvas/AnnouncementPanel/CloseButton");
        }

        /// <summary>Quits (saving), reads the saved prefs back and starts the Game scene again.</summary>
        protected static void Restart()
        {
            Host.Quit();
            PlayerPrefs.Reload();
            Start();
        }

        public virtual void Dispose()
        {
            Host.Reset();
            Servers.StandInServer.Stop();
            Servers.GameRoutes.TimeOffset = TimeSpan.Zero;
            Servers.GameRoutes.RequiredVersion = "1.0";
        }
    }

    /// <summary>The clicker's tests: both tutorials count as seen, except where a test deletes the prefs.</summary>
    public abstract class ClickerTest : EngineTest
    {
        protected ClickerTest()
        {
            PlayerPrefs.SetInt("tm_tutorial_finished", 1);
            PlayerPrefs.SetInt("tm_tutorial_city", 1);
        }
    }
}
