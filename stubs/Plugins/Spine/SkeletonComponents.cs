// Stand-in for the Spine-Unity runtime (namespace Spine.Unity, 3.4-era): SkeletonDataAsset and the
// SkeletonAnimation / SkeletonGraphic components, whose Update advances their AnimationState by
// Time.deltaTime. Nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject { }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Spine.AnimationState state { get; } = new Spine.AnimationState();
        public Skeleton skeleton { get; } = new Skeleton();
        public Skeleton Skeleton { get { return skeleton; } }

        /// <summary>The name of the animation playing on track 0, or null.</summary>
        public string AnimationName
        {
            get { var entry = state.GetCurrent(0); return entry == null ? null : entry.Animation.Name; }
        }

        void Update() { state.Update(Time.deltaTime); }
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
        public Skeleton Skeleton { get; } = new Skeleton();

        void Update() { AnimationState.Update(Time.deltaTime); }
    }
}
