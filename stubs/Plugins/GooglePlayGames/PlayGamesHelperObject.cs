// Stand-in for the Google Play Games plugin's PlayGamesHelperObject: the hidden object of the plugin,
// and RunOnGameThread, which runs an action on the next frame of the game's player loop.
using System;
using UnityEngine;

namespace GooglePlayGames.OurUtils
{
    public class PlayGamesHelperObject : MonoBehaviour
    {
        static PlayGamesHelperObject _instance;

        public static void CreateObject()
        {
            if (_instance != null) return;
            GameObject go = new GameObject("PlayGamesHelperObject");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<PlayGamesHelperObject>();
        }

        public static void RunOnGameThread(Action action)
        {
            if (action == null) throw new ArgumentNullException("action");
            CreateObject();
            Host.NextFrame(action);
        }
    }
}
