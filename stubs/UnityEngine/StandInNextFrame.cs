// Part of the engine stand-in (no Unity counterpart): a hidden MonoBehaviour that runs the ads
// and billing stand-ins' answers on the next frame, as the platform's callbacks arrive later.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    sealed class StandInNextFrame : MonoBehaviour
    {
        static StandInNextFrame _instance;
        readonly List<KeyValuePair<int, Action>> _queue = new List<KeyValuePair<int, Action>>();

        internal static void Run(Action action)
        {
            if (_instance == null)
            {
                var go = new GameObject("StandInNextFrame");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<StandInNextFrame>();
            }
            _instance._queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        void Update()
        {
            int now = Time.frameCount;
            var due = _queue.FindAll(e => e.Key < now);
            _queue.RemoveAll(e => e.Key < now);
            foreach (var e in due)
                try { e.Value(); } catch (Exception ex) { Debug.LogException(ex); }
        }
    }
}
