// Stand-in for the Google Play Games plugin's PlayGamesHelperObject: a hidden MonoBehaviour that
// runs the actions handed to RunOnGameThread on the next frame, on the game's player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.OurUtils
{
    public class PlayGamesHelperObject : MonoBehaviour
    {
        static PlayGamesHelperObject _instance;
        readonly List<KeyValuePair<int, Action>> _queue = new List<KeyValuePair<int, Action>>();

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
            _instance._queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        void Update()
        {
            int now = Time.frameCount;
            List<KeyValuePair<int, Action>> due = _queue.FindAll(e => e.Key < now);
            _queue.RemoveAll(e => e.Key < now);
            foreach (var e in due)
            {
                try { e.Value(); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }
    }
}
