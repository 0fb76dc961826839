// Stand-in for the Spine-Unity runtime (namespace Spine.Unity, 3.4-era): SkeletonDataAsset with the
// length of each animation, and the SkeletonAnimation / SkeletonGraphic components, whose Update
// advances their AnimationState by Time.deltaTime. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        /// <summary>Animation lengths in seconds by name (scenes fill it); an unknown name lasts 1 s.</summary>
        public Dictionary<string, float> AnimationDurations = new Dictionary<string, float>();

        internal static float Duration(SkeletonDataAsset asset, string animationName)
        {
            float d;
            return asset != null && animationName != null && asset.AnimationDurations.TryGetValue(animationName, out d) ? d : 1f;
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        Spine.AnimationState _state;
        Skeleton _skeleton;

        public Spine.AnimationState state { get { return _state ?? (_state = new Spine.AnimationState(n => SkeletonDataAsset.Duration(skeletonDataAsset, n))); } }
        public Skeleton skeleton { get { return _skeleton ?? (_skeleton = new Skeleton()); } }
        public Skeleton Skeleton { get { return skeleton; } }

        /// <summary>The name of the animation playing on track 0, or null.</summary>
        public string AnimationName
        {
            get { var entry = state.GetCurrent(0); return entry == null ? null : entry.Animation.Name; }
        }

        void Update()
        {
            state.Update(Time.deltaTime);
            state.Apply(skeleton);
        }
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        Spine.AnimationState _state;
        Skeleton _skeleton;

        public Spine.AnimationState AnimationState { get { return _state ?? (_state = new Spine.AnimationState(n => SkeletonDataAsset.Duration(skeletonDataAsset, n))); } }
        public Skeleton Skeleton { get { return _skeleton ?? (_skeleton = new Skeleton()); } }

        void Update()
        {
            AnimationState.Update(Time.deltaTime);
            AnimationState.Apply(Skeleton);
        }
    }
}
