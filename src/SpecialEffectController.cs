/*
 * Turns the shine, background and mudik text effects on and off with the multiplier controller's
 * events. Activation starts the looping shine and background and plays the text intro once. When
 * the intro completes, ClearMudikTextAnimation sets the empty animation and hides the text object.
 * Deactivation switches each effect to its empty animation and hides the background.
 */
using Spine.Unity;
using UnityEngine;

public class SpecialEffectController : MonoBehaviour
{
    public string[] ShineAnimations = { "vfx_shine_00_empty", "vfx_shine_01_idle"};
    public string[] BGAnimations = { "vfx_bgmp_00_empty", "vfx_bgmp_01_idle"};
    public string[] MudikTextAnimations = { "vfx_mudiktime_00_empty", "vfx_mudiktime_01_in"};

    public MultiplierController MultiplierController;
    public SkeletonAnimation ShineAnimation;
    public GameObject BG;
    public SkeletonAnimation BGAnimation;
    public GameObject MudikText;
    public SkeletonGraphic MudikTextAnimation;
    // Start is called before the first frame update
    void Start()
    {
        MultiplierController.OnMultiplierActivated += ActivateEffect;
        MultiplierController.OnMultiplierDeactivated += DeactivateEffect;
        MudikTextAnimation.AnimationState.Complete += ClearMudikTextAnimation;
    }

    private void ActivateEffect()
    {
        ShineAnimation.state.SetAnimation(0, ShineAnimations[1], true);
        BG.SetActive(true);
        BGAnimation.state.SetAnimation(0, BGAnimations[1], true);
        MudikText.SetActive(true);
        MudikTextAnimation.AnimationState.SetAnimation(0, MudikTextAnimations[1], false);
    }

    private void DeactivateEffect()
    {
        ShineAnimation.state.SetAnimation(0, ShineAnimations[0], true);
        BGAnimation.state.SetAnimation(0, BGAnimations[0], true);
        BG.SetActive(false);
        // The text object stays active here; only the intro's completion hides it.
        MudikTextAnimation.AnimationState.SetAnimation(0, MudikTextAnimations[0], false);
    }

    private void ClearMudikTextAnimation(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Checking the current name keeps a completion of the empty animation from hiding the
        // text.
        if (MudikTextAnimation.AnimationState.GetCurrent(0).Animation.Name == MudikTextAnimations[1])
        {
            state.SetAnimation(0, MudikTextAnimations[0], false);
            MudikText.SetActive(false);
        }
    }
}
