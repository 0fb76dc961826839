/*
 * Sets a Spine skeleton and its extra skeletons to an animation chosen by type and random
 * variation, posing them at once.
 */
using UnityEngine;
using Spine.Unity;

public class PassengerVisualElmt : MonoBehaviour
{
    public SkeletonAnimation SpineAnimation;
    public SkeletonAnimation[] AdditionalSpineAnimation;
    public string[] AdditionalPartName;
    public string PartName = "body";
    public string[] TypePrefixs = new string[] { "c_boy_", "c_girl_" };
    public int NumVariation = 1;

	void Start ()
    {
        if (SpineAnimation == null)
        {
            SpineAnimation = gameObject.GetComponent<SkeletonAnimation>();
        }
	}

    /// <summary>
    /// A type past the last prefix is clamped. Variation 3 of type 1 with the defaults builds
    /// c_girl_body_03, while 12 would give _12 without padding.
    /// </summary>
    public void Randomize(int type)
    {
        if (type > TypePrefixs.Length - 1)
        {
            type = TypePrefixs.Length - 1;
        }

        int randVariation = Random.Range(0, NumVariation) + 1;
        string animationName = TypePrefixs[type] + PartName + "_" + (randVariation >= 10 ? string.Empty : "0") + randVariation;
        SpineAnimation.state.SetAnimation(0, animationName, false);
        SpineAnimation.state.Apply(SpineAnimation.Skeleton);

        // Every extra part reuses the same variation, and AdditionalPartName needs an entry for
        // each extra skeleton.
        for (int i = 0; i < AdditionalSpineAnimation.Length; i++)
        {
            animationName = TypePrefixs[type] + AdditionalPartName[i] + "_" + (randVariation >= 10 ? string.Empty : "0") + randVariation;
            AdditionalSpineAnimation[i].state.SetAnimation(0, animationName, false);
            AdditionalSpineAnimation[i].state.Apply(AdditionalSpineAnimation[i].Skeleton);
        }
    }
}
