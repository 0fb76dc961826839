/*
 * Drives a tap-speed multiplier and the character and bubble animations that show it. Every
 * multiplierDelay seconds UpdateMultiplier turns the tap counter into taps per second. It then
 * moves MultiplierLevel up or down one step against MultiplierThreshold, takes or returns one star
 * from StarPool and switches the bubble animation. A special mode, started and ended by events
 * from the UI's mudik controller, swaps to the second bubble, offsets the bubble index by five and
 * adds or removes a burst of stars. Spine Complete callbacks return the kenek and MLA skeletons to
 * their idle loops and clear _isKenekAnimated, which keeps timed, tap and vehicle reactions from
 * overlapping.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using Spine.Unity;
using UnityEngine;

public class GameMultiplierManager : MonoBehaviour
{
    /// <summary>
    /// Current multiplier step. It indexes MultiplierThreshold and, through SetMultiplierImage,
    /// BubbleAnimations. CheckMultiplierThreshold keeps it between 0 and MultiplierThreshold.Length
    /// - 1.
    /// </summary>
    public ObscuredInt MultiplierLevel;
    /// <summary>
    /// Seconds between UpdateMultiplier calls, and also the divisor that turns the tap count into
    /// taps per second. Start reads it once, so a later change alters the rate math but not the
    /// repeat interval.
    /// </summary>
    public float multiplierDelay = 4f;
    public float KenekActDelay = 2f;
    public string[] MLAAnimations = { "c_mla_00_empty", "c_mla_01_buy", "c_mla_01_idle", "c_mla_02_tap" };
    public string[] PermanentAnimations = { "vfx_2xmp_00_empty", "vfx_2xmp_01_in", "vfx_2xmp_01_idle"};
    public string[] KenekAnimations = { "c_kenet_01_idle", "c_kenet_03_tap", "c_kenet_02_idle", "c_kenet_04_tap", "c_kenet_04_tap" };
    /// <summary>
    /// Index 0 is the empty bubble. Special mode adds 5 to the level, so level 2 shows entry 7,
    /// vfx_mb_01_x30. Both modes clamp to the last entry.
    /// </summary>
    public string[] BubbleAnimations = { "vfx_mb_00_empty", "vfx_mb_01_x2", "vfx_mb_01_x3", "vfx_mb_01_x4",  "vfx_mb_01_x5", "vfx_mb_01_x10", "vfx_mb_01_x20", "vfx_mb_01_x30", "vfx_mb_01_x40", "vfx_mb_01_x50" };
    /// <summary>
    /// OnCompleteSpecialBubble picks an entry by _bubbleIndex modulo this length, so bubble index 5
    /// maps to entry 0 and index 9 to entry 4.
    /// </summary>
    public string[] BubbleIdleAnimations = { "vfx_mb_01_x10_idle", "vfx_mb_01_x20_idle", "vfx_mb_01_x30_idle", "vfx_mb_01_x40_idle", "vfx_mb_01_x50_idle" };
    public string[] KenekTextAnimations = { "vfx_kshout_01_ayo", "vfx_kshout_02_berangkat", "vfx_kshout_03_dikitlagi", "vfx_kshout_04_geserdikit", "vfx_kshout_05_jalan", "vfx_kshout_06_kosong", "vfx_kshout_07_mari", "vfx_kshout_08_masihbisa", "vfx_kshout_09_yuk" };

    /// <summary>
    /// Taps per second needed to climb from each level. Its length also sets the top level (Length
    /// - 1) and how many stars the special mode adds and removes.
    /// </summary>
    public float[] MultiplierThreshold;
    public StarPool StarPool;
    public SkeletonAnimation KenekAnimation;
    public SkeletonGraphic[] BubbleAnimation;
    public SkeletonAnimation MLAAnimator;
    public SkeletonGraphic PermanentAnimation;
    public SkeletonAnimation KenekTextAnimation;
    public ClickerManager ClickerManager;
    public FlyingMultiplierController TakoController;

    public GameObject[] BubbleObj;
    public SkeletonDataAsset[] KenekAssets;

    private StarMover _star;
    /// <summary>
    /// True while the special mode is on. It switches the bubble offset and decides which kenek tap
    /// animation a tap uses.
    /// </summary>
    private ObscuredBool _onSpecial = false;
    /// <summary>
    /// Loaded once in Init from saved prefs, with -1 when nothing is saved. Only the value 1
    /// enables the MLA animations in KenekAction and OnLevelChangeKenek.
    /// </summary>
    private ObscuredInt _hasUpgraded;

    /// <summary>
    /// Set when a kenek one-shot starts and cleared by ResetAnimation when it completes, so new
    /// kenek reactions wait for the current one.
    /// </summary>
    private bool _isKenekAnimated = false;
    private int _kenekTapAnimationIndex = 1;
    private int _textIndex = 0;
    private int _bubbleIndex = 0;

    public UIManager UIMan;

    void Awake()
    {
        // The 2x overlay follows the flying multiplier's enabled and disabled events.
        TakoController.On2XTakoEnabled += Enable2XTako;
        TakoController.On2XTakoDisabled += Disable2XTako;

        // The saved city index picks the kenek skeleton asset; it is 0 when nothing is saved and
        // must be a valid index into KenekAssets.
        var city = PlayerPrefs.GetInt("tm_city", 0);
        KenekAnimation.skeletonDataAsset = KenekAssets[city];
    }

    private void Start()
    {
        Init();

        // Level checks start at once and repeat every multiplierDelay; kenek actions first fire
        // after KenekActDelay and then repeat at that interval.
        InvokeRepeating(nameof(UpdateMultiplier), 0, multiplierDelay);
        InvokeRepeating(nameof(KenekAction), KenekActDelay, KenekActDelay);
    }

    private void Init()
    {
        // Falls back to the UIManager singleton when none is assigned in the inspector.
        if (UIMan == null)
        {
            UIMan = UIManager.Instance;
        }

        UIMan.MudikController.OnMultiplierActivated += ActivateSpecial;
        UIMan.MudikController.OnMultiplierDeactivated += DeactivateSpecial;
        UIMan.IapController.OnPermanentBought += ActivateMLA;

        UIMan.TapController.OnTap += ShowKenekText;

        ClickerManager.AngkotInstance.OnDied += ChangeAngkot;
        
        BubbleAnimation[0].AnimationState.Complete += OnCompleteSpecialBubble;
        BubbleAnimation[1].AnimationState.Complete += OnCompleteSpecialBubble;
        
        // Only the normal bubble shows at start; ActivateSpecial and DeactivateSpecial swap the
        // two.
        BubbleObj[1].SetActive(false);

        KenekAnimation.state.Complete += ResetAnimation;
        // Starts the kenek in its looping idle, the state ResetAnimation returns to.
        KenekAnimation.state.SetAnimation(0, KenekAnimations[0], true);

        PermanentAnimation.AnimationState.Complete += ResetPermanentAnimation;

        _hasUpgraded = ObscuredPrefs.GetInt("tm_2x_permanent", -1);

        // A permanent upgrade bought earlier replays the MLA buy animation and the 2x overlay
        // intro at startup.
        if (_hasUpgraded == 1)
        {
            ShowMLA(false);
        }
    }

    private void UpdateMultiplier()
    {
        // Example: 10 taps over the default 4 second delay give 2.5 taps per second.
        var count = UIMan.TapController.GetTapCounter();
        var tps = count / multiplierDelay;

        if (MultiplierLevel < MultiplierThreshold.Length)
        {
            CheckMultiplierThreshold(tps, MultiplierThreshold[MultiplierLevel]);

        }

        if(_onSpecial == true && MultiplierLevel > 1)
        {
            _kenekTapAnimationIndex = 1;
        }
        else
        {
            _kenekTapAnimationIndex = 1;
        }

        // Clearing the counter makes each check measure only the last interval.
        UIMan.TapController.ResetTapCounter();
    }

    private void ActivateSpecial()
    {
        _onSpecial = true;
        // Stars arrive one at a time, 0.2 seconds apart, inside a coroutine, so the bubble swap
        // below happens at once.
        StartCoroutine(SpawnSpecialStar());

        OnLevelChangeKenek();

        
        BubbleObj[0].SetActive(false);
        BubbleObj[1].SetActive(true);

        // Redraws with the special offset now that _onSpecial is true.
        SetMultiplierImage(MultiplierLevel);
    }

    IEnumerator SpawnSpecialStar()
    {
        for(int i = 0; i < MultiplierThreshold.Length; i++)
        {
            // A null result means the pool is empty and may not grow; that star is skipped, but
            // the wait still happens.
            _star = StarPool.GetPooledObject();
            if(_star != null)
                _star.ActivateStar();
            yield return new WaitForSeconds(0.2f);
        }
    }

    private void DeactivateSpecial()
    {
        _onSpecial = false;

        // Takes back the same number of stars that SpawnSpecialStar added, or as many as are active.
        for(int i = 0; i < MultiplierThreshold.Length; i++)
        {
            _star = StarPool.ReturnPooledObject();
            if(_star != null)
                _star.DeactivateStar();
        }

        OnLevelChangeKenek();

        
        BubbleObj[0].SetActive(true);
        BubbleObj[1].SetActive(false);

        // The redraw runs in a coroutine started by name and waits 0.1 seconds.
        StartCoroutine("ChangeMultiplierImage");
    }

    IEnumerator ChangeMultiplierImage()
    {
        yield return new WaitForSeconds(0.1f);
        SetMultiplierImage(MultiplierLevel);
    }

    /// <summary>
    /// Negative levels become 0 in both modes. Example in special mode: level 3 becomes index 8,
    /// and level 6 becomes 11, which is clamped to 9.
    /// </summary>
    private void SetMultiplierImage(int level)
    {
        if (_onSpecial)
        {
            if (level < 0)
                level = 0;
            level += 5;
            if(level >= BubbleAnimations.Length)
            {
                level = BubbleAnimations.Length - 1;
            }
            // Stored for OnCompleteSpecialBubble, which switches to an idle loop only for indexes
            // above 4.
            _bubbleIndex = level;

            BubbleAnimation[1].AnimationState.SetAnimation(0, BubbleAnimations[level], false);
            // Applying right away poses the skeleton on the new animation without waiting for the
            // next update.
            BubbleAnimation[1].AnimationState.Apply(BubbleAnimation[1].Skeleton);
        }
        else
        {
            if (level < 0)
                level = 0;
            if (level >= BubbleAnimations.Length)
            {
                level = BubbleAnimations.Length - 1;
            }
            _bubbleIndex = level;

            BubbleAnimation[0].AnimationState.SetAnimation(0, BubbleAnimations[level], false);
            BubbleAnimation[0].AnimationState.Apply(BubbleAnimation[0].Skeleton);
        }
    }

    /// <summary>
    /// Moves at most one level per call. Example with thresholds {2, 4, 6} at level 1: 5 taps per
    /// second beats 4 and climbs to level 2. A rate of 1.5 is below the level 0 threshold of 2 and
    /// drops to level 0. A rate of 3 keeps level 1.
    /// </summary>
    private void CheckMultiplierThreshold(float tps, float threshold)
    {
        if (tps > threshold)
        {
            if (MultiplierLevel < MultiplierThreshold.Length - 1)
            {
                MultiplierLevel++;
                SetMultiplierImage(MultiplierLevel);
                OnLevelChangeKenek();
                _star = StarPool.GetPooledObject();
                if(_star != null)
                    _star.ActivateStar();
            }
        }
        else
        {
            // Rates between the threshold of the level below and the current threshold leave the
            // level unchanged.
            if(MultiplierLevel > 0 && tps < MultiplierThreshold[MultiplierLevel - 1])
            {
                MultiplierLevel--;
                SetMultiplierImage(MultiplierLevel);
                OnLevelChangeKenek();
                _star = StarPool.ReturnPooledObject();
                if(_star != null)
                    _star.DeactivateStar();
            }
        }
    }

    private void KenekAction()
    {
        // Skipped while another kenek one-shot is playing; the MLA part below still runs.
        if (_isKenekAnimated == false)
        {
            // animate kenek thingy
            SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.Kenek);
            _isKenekAnimated = true;
            KenekAnimation.state.SetAnimation(0, KenekAnimations[2], false);
        }

        if (_hasUpgraded == 1)
        {
            // animate MLA
            MLAAnimator.state.SetAnimation(0, MLAAnimations[3], false);
            SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.Mla);
        }
    }

    private void ChangeAngkot()
    {
        var isBus = ClickerManager.Instance.AngkotInstance.SecondaryCar.VehicleType == Vehicle.EnemyType.BUS;

        if (isBus)
            SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.OmTeloletOm);
        else
            SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.KenekAngkot);

        // A bus interrupts any kenek animation already playing, while other vehicles only animate
        // the kenek if it is idle.
        if (_isKenekAnimated == false || isBus)
        {
            _isKenekAnimated = true;
            if (isBus)
                KenekAnimation.state.SetAnimation(0, KenekAnimations[4], false);
            else
                KenekAnimation.state.SetAnimation(0, KenekAnimations[2], false);
        }
    }

    private void ShowKenekText()
    {
        // During special mode at level 2 or higher, a tap uses the alternate tap animation at
        // index 3.
        if (_onSpecial == true && MultiplierLevel >= 2)
        {
            _kenekTapAnimationIndex = 3;
        }
        else
        {
            _kenekTapAnimationIndex = 1;
        }

        if (_isKenekAnimated == false)
        {
            _isKenekAnimated = true;
            KenekAnimation.state.SetAnimation(0, KenekAnimations[_kenekTapAnimationIndex], false);
        }

        // Shout texts play in order on every tap, even while the kenek is busy, and wrap to the
        // first after the last.
        KenekTextAnimation.state.SetAnimation(0, KenekTextAnimations[_textIndex], false);
        _textIndex++;
        if(_textIndex == KenekTextAnimations.Length)
        {
            _textIndex = 0;
        }
    }

    private void OnLevelChangeKenek()
    {
        SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.Kenek);
        if (_hasUpgraded == 1)
        {
            MLAAnimator.state.SetAnimation(0, MLAAnimations[3], false);
            SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.Mla);
        }
    }

    

    private void ResetAnimation(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Only the one-shot animations at indexes 1 to 4 return to the idle loop; completions of
        // the idle itself are ignored.
        if (KenekAnimation.AnimationName == KenekAnimations[1] || KenekAnimation.AnimationName == KenekAnimations[2] || KenekAnimation.AnimationName == KenekAnimations[3] || KenekAnimation.AnimationName == KenekAnimations[4])
        {
            // A loopCount of 1 is the first completion of the one-shot.
            if (loopCount == 1)
            {
                _isKenekAnimated = false;
                state.SetAnimation(0, KenekAnimations[0], true);
            }
        }
    }

    private void OnCompleteSpecialBubble(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Only bubbles from index 5 up have idle loops. Example: index 7 picks entry 2.
        if(_bubbleIndex > 4 && loopCount == 1)
        {
            state.SetAnimation(0, BubbleIdleAnimations[_bubbleIndex % BubbleIdleAnimations.Length], true);
        }
    }

    #region MLA

    /// <summary>
    /// The false path plays the MLA buy animation, the MLA sound and the 2x overlay intro; passing
    /// true does nothing.
    /// </summary>
    private void ShowMLA(bool shopOpened)
    {
        if (shopOpened == false)
        {
            MLAAnimator.state.Complete += ResetMLAAnimation;
            MLAAnimator.state.SetAnimation(0, MLAAnimations[1], false);
            SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.Mla);
            PermanentAnimation.AnimationState.SetAnimation(0, PermanentAnimations[1], false);
        }
    }

    private void ActivateMLA()
    {
        ShowMLA(false);
    }

    private void ResetMLAAnimation(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // After the buy or tap animation, MLA settles into its idle loop.
        if (MLAAnimator.AnimationName == MLAAnimations[1] || MLAAnimator.AnimationName == MLAAnimations[3])
        {
            if (loopCount == 1)
            {
                state.SetAnimation(0, MLAAnimations[2], true);
            }
        }
    }

    private void ResetPermanentAnimation(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Only the intro moves on to the idle loop; completing the empty or idle animation changes
        // nothing.
        if(PermanentAnimation.AnimationState.GetCurrent(0).Animation.Name == PermanentAnimations[1]) {
            state.SetAnimation(0, PermanentAnimations[2], true);
        }
    }

    #endregion

    #region Tako

    private void Enable2XTako()
    {
        // Plays the intro, which ResetPermanentAnimation then turns into the idle loop.
        PermanentAnimation.AnimationState.SetAnimation(0, PermanentAnimations[1], false);
    }

    private void Disable2XTako()
    {
        PermanentAnimation.AnimationState.SetAnimation(0, PermanentAnimations[0], false);
    }

    #endregion
}
