// Stand-in for the Spine runtime (namespace Spine, the 3.4-era API the scripts use): AnimationState
// with its tracks, queued animations, Complete event (AnimationState, trackIndex, loopCount),
// TrackEntry and Skeleton. Nothing is drawn; animations only keep time, using the durations of the
// owner's SkeletonDataAsset.
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>The pose the last Apply left: the animation and time of each track.</summary>
    public class Skeleton
    {
        internal readonly Dictionary<int, KeyValuePair<string, float>> Pose = new Dictionary<int, KeyValuePair<string, float>>();
    }

    public class TrackEntry
    {
        /// <summary>Spine's Animation, nested here: a top-level Spine.Animation would make
        /// <c>Animation</c> ambiguous with UnityEngine.Animation in files importing both (Vehicle.cs).</summary>
        public class AnimationData
        {
            public string Name;
            public float Duration;
        }

        public AnimationData Animation;
        public bool Loop;
        public float Delay, Time;
        internal TrackEntry Next;
    }

    public class AnimationState
    {
        readonly Func<string, float> _duration;
        readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public event Action<AnimationState, int, int> Complete = delegate { };

        /// <param name="duration">Looks up an animation's length by name.</param>
        public AnimationState(Func<string, float> duration)
        {
            _duration = duration;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = NewEntry(animationName, loop);
            while (_tracks.Count <= trackIndex) _tracks.Add(null);
            _tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>Queues an animation after the last one of the track. It starts when the one before
        /// has played for delay seconds; a delay of 0 or less counts from the end of the one before.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            while (last.Next != null) last = last.Next;
            var entry = NewEntry(animationName, loop);
            entry.Delay = delay <= 0 ? delay + last.Animation.Duration : delay;
            last.Next = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        public void ClearTracks()
        {
            _tracks.Clear();
        }

        /// <summary>Advances every track by delta seconds, raising Complete when a non-looping
        /// animation reaches its end and at the end of each loop of a looping one.</summary>
        public void Update(float delta)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                var entry = _tracks[i];
                if (entry == null) continue;
                float last = entry.Time, end = entry.Animation.Duration;
                entry.Time += delta;
                if (entry.Loop ? end > 0 && (int)(entry.Time / end) > (int)(last / end) : (last < end || last == 0) && entry.Time >= end)
                {
                    Complete(this, i, end > 0 ? (int)(entry.Time / end) : 1);
                    if (GetCurrent(i) != entry) continue;
                }
                var next = entry.Next;
                if (next != null && entry.Time >= next.Delay)
                {
                    next.Time = entry.Time - next.Delay;
                    _tracks[i] = next;
                }
            }
        }

        /// <summary>Poses the skeleton with the current animation of each track.</summary>
        public void Apply(Skeleton skeleton)
        {
            skeleton.Pose.Clear();
            for (int i = 0; i < _tracks.Count; i++)
                if (_tracks[i] != null) skeleton.Pose[i] = new KeyValuePair<string, float>(_tracks[i].Animation.Name, _tracks[i].Time);
        }

        TrackEntry NewEntry(string animationName, bool loop)
        {
            return new TrackEntry { Animation = new TrackEntry.AnimationData { Name = animationName, Duration = _duration(animationName) }, Loop = loop };
        }
    }
}
