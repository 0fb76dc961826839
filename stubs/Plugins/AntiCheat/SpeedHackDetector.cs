// Stand-in for CodeStage Anti-Cheat Toolkit's SpeedHackDetector: an object that survives
// scene loads and, every second of wall clock, compares how far game time has run against it.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public class SpeedHackDetector : MonoBehaviour
    {
        /// <summary>Wall-clock seconds per check, and the game-time ratio above which it is a hack.</summary>
        public const float Interval = 1f, MaxRatio = 1.3f;

        static SpeedHackDetector _instance;
        Action _callback;
        float _gameStart;
        DateTime _wallStart;

        /// <summary>Starts (or restarts) detection; the callback runs once on a detection, which ends it.</summary>
        public static void StartDetection(Action callback)
        {
            if (_instance == null)
            {
                var go = new GameObject("SpeedHackDetector");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<SpeedHackDetector>();
            }
            _instance._callback = callback;
            _instance.Mark();
        }

        public static void StopDetection()
        {
            if (_instance != null) Destroy(_instance.gameObject);
            _instance = null;
        }

        void Mark()
        {
            _gameStart = Time.realtimeSinceStartup;
            _wallStart = Host.WallClock;
        }

        void Update()
        {
            if (_instance != this) return;
            double wall = (Host.WallClock - _wallStart).TotalSeconds;
            if (wall < Interval) return;
            double game = Time.realtimeSinceStartup - _gameStart;
            Mark();
            if (game > wall * MaxRatio)
            {
                var callback = _callback;
                StopDetection();
                if (callback != null) callback();
            }
        }
    }
}
