// Stand-in for the Spine runtime (namespace Spine, the 3.4-era API the scripts use): AnimationState
// with its tracks, queued animations, Complete event (AnimationState, trackIndex, loopCount),
// TrackEntry and Skeleton. Nothing is drawn; animations only keep time, each lasting one second
// (the scenes give no skeleton data).
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>What Apply poses: nothing is drawn, so it holds nothing.</summary>
    public class Skeleton { }

    public class TrackEntry
    {
        /// <summary>Spine's Animation, nested here: a top-level Spine.Animation would make
        /// <c>Animation</c> ambiguous with UnityEngine.Animation in files importing both (Vehicle.cs).</summary>
        public class AnimationData
        {
            public string Name;
        }

        public AnimationData Animation;
        public bool Loop;
        public float Delay, Time;
        internal TrackEntry Next;
    }

    public class AnimationState
    {
        const float Duration = 1f;
        readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public event Action<AnimationState, int, int> Complete = delegate { };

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
            entry.Delay = delay <= 0 ? delay + Duration : delay;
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
                float last = entry.Time;
                entry.Time += delta;
                if (entry.Loop ? (int)(entry.Time / Duration) > (int)(last / Duration) : last < Duration && entry.Time >= Duration)
                {
                    Complete(this, i, (int)(entry.Time / Duration));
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

        public void Apply(Skeleton skeleton) { }

        TrackEntry NewEntry(string animationName, bool loop)
        {
            return new TrackEntry { Animation = new TrackEntry.AnimationData { Name = animationName }, Loop = loop };
        }
    }
}
