/*
 * Plays a one-shot tap animation with a sound when the character is clicked or OnTap is called,
 * then returns to a loop. SpineAnimationName[1] holds the tap animation and SpineAnimationName[0]
 * the idle loop.
 */
using Spine.Unity;
using UnityEngine;

public class OnTapCharacter : MonoBehaviour
{
    public string[] SpineAnimationName;

    public SkeletonAnimation SpineAnimation;

    public SoundEffectManager.SFXType SFXType;

    // Start is called before the first frame update
    void Start()
    {
        SpineAnimation.state.Complete += ResetAnimation;
    }

    /// <summary>
    /// OnMouseDown only fires when this object has a collider.
    /// </summary>
    private void OnMouseDown()
    {
        OnTap();
    }

    public void OnTap()
    {
        SoundEffectManager.Instance.PlaySFX(SFXType);

        SpineAnimation.state.SetAnimation(0, SpineAnimationName[1], false);
    }

    private void ResetAnimation(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Checking the name keeps completions of the idle loop from restarting it.
        if (SpineAnimation.AnimationName == SpineAnimationName[1])
        {
            state.SetAnimation(0, SpineAnimationName[0], true);
        }
    }
}
