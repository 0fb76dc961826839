/*
 * Models one purchasable terminal upgrade: its level drives a coin-per-second value, a price and a
 * staged Spine animation, with optional walking-character or Zentevik behaviour. Setting Level
 * clamps it, recomputes income and price, then fires OnUpgraded; UpdateVisual must then be called
 * to move the skeleton to the stage that level falls in, and it records the level so repeat calls
 * are skipped. UpdateVisual stores the stage index that Animate and the Spine completion handler
 * later read. AnimationTime is a shared cooldown: set from the value PlaySFX returns, counted down
 * in Update, and checked by Animate, UpdateVisual and the completion handler.
 */
using System;
using System.Globalization;
using UnityEngine;
using ScottGarland;
using UnityEngine.Events;
using Spine.Unity;
using Spine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TerminalUpgrade : MonoBehaviour
{
    public UnityEngine.Sprite Icon;
    /// <summary>
    /// Invoked at the end of every Level assignment, after income and price are recomputed; it
    /// starts as an empty delegate so invoking it with no subscribers is valid.
    /// </summary>
    public UnityEngine.Events.UnityAction OnUpgraded = () => { };

    public const float BuyAnimationDelay = 0.3f;

    [Header("Data")]
    public string NameLabel = "Upgrade X";
    /// <summary>
    /// Holds the base rate × 1000 × level as an integer, recomputed on every Level change; CPS
    /// formats it for display.
    /// </summary>
    public BigInteger CPSTimesTen = 0;
    public float BaseIncomeRate = 0.1f;
    [Tooltip("Coin per second base rate")] public GamePrice Price;

    public bool IsCharacter;
    public float CharacterWalkingTime = 8;
    public float WalkingDistance = 5; // from center (x = 0)
    public bool IsZentevik;

    public Vector3 OffsetMiddle = Vector3.zero;
    public float EffectScale = 1f;
    public string AnimationNamePrefix = "bg_tormenex_";
    public string EmptyAnimationSuffix = "00_empty";
    public string BuyAnimationSuffix = "_buy";
    public string IdleAnimationSuffix = "_idle";
    public float BuyAnimationDuration = 1;

    /// <summary>
    /// Three parallel arrays indexed by stage: the code used in each stage's animation names, how
    /// many levels each stage spans, and whether its idle animation loops. A stage index found from
    /// one array is used on the others, so their lengths must match.
    /// </summary>
    public string[] UpgradesAnimCode = new string[] { "01", "02", "03" };
    public int[] UpgradesLevelLength = new int[] { 10, 10, 10 };
    public bool[] UpgradesIsLooping = new bool[3];

    /// <summary>
    /// IsUpperLocation is read by the upgrade effect code to pick the top or bottom effect
    /// animation and its draw order.
    /// </summary>
    [Header("Upgrade Effects")]
    public bool IsUpperLocation;

    private int _prevLevel = 0;
    /// <summary>
    /// Level and base rate are kept in the anti-cheat library's obscured types; reads convert them
    /// back to int and float.
    /// </summary>
    private ObscuredInt _level = 0;
    /// <summary>
    /// Stage index chosen by the last UpdateVisual at a non-zero level; Animate and
    /// OnCompleteAnimation use it to name the idle animation.
    /// </summary>
    private int _currentArrayIdx = 0;
    /// <summary>
    /// -1 is never a valid level, so the first UpdateVisual call always runs.
    /// </summary>
    private int _lastVisualUpdateLevel = -1;
    private ObscuredFloat _baseIncomeRate;

    [Header("Animation")]
    public SkeletonAnimation SpineAnimation;
    public SoundEffectManager.SFXType SfxType;
    /// <summary>
    /// Seconds left of the current sound-driven cooldown; zero or below means a new effect may
    /// start.
    /// </summary>
    public float AnimationTime;

	private void Update()
	{
		// The countdown may end slightly below zero, which every reader treats the same as zero.
		if(AnimationTime > 0)
        {
            AnimationTime -= Time.deltaTime;
        }
	}

	public int Level
    {
        get { return _level; }
        set {
            _prevLevel = _level;
            _level = value;
            // Negative values are stored as 0, so level 0 is the floor for income, price and
            // visuals.
            if(_level < 0)
            {
                _level = 0;
            }
            // Income and price are recomputed before the callback so OnUpgraded subscribers read
            // current values.
            CalculateCPS();
            Price.CalculatePrice(_level);
            OnUpgraded();
        }
    }

    public bool IsMaxLevel
    {
        // 50 is the cap reported to callers; the setter itself does not stop higher values.
        get { return _level >= 50; }
    }

    public string BaseIncomeRateStr
    {
        get
        {
            // Rates below 1 show one truncated decimal: 0.25 gives "0." + 2 = "0.2".
            if ((float)_baseIncomeRate < 1f)
            {
                return "0." + ((int)((float)_baseIncomeRate * 10f));
            }
            else
            {
                string rateStr = ((float)_baseIncomeRate).ToString(CultureInfo.InvariantCulture);
                rateStr = rateStr.ToUpper(CultureInfo.CurrentCulture).Trim();

                // A float printed in exponent form, such as "1E+10", splits into two parts; one
                // with a point and no exponent, such as "2.5", is returned as is, while whole
                // numbers like "3" and exponent forms fall through to the integer text of the
                // value.
                string[] rateParts = rateStr.Split(new char[] { 'E' });

                if (rateParts.Length <= 1 && rateParts[0].Contains("."))
                {
                    return rateParts[0];
                }
                else
                {
                    return new BigInteger((float)_baseIncomeRate).ToString();
                }
            }
        }
    }

    /// <summary>
    /// Base * Level
    /// </summary>
    public string CPS
    {
        get
        {
            string cps = "0";
            if (CPSTimesTen > 0)
            {
                // Rate 0.5 at level 3 gives 1500; 1500 / 100 = 15, and since 1500 % 1000 is not 0
                // a point goes before the last digit: "1.5". Rate 2 at level 3 gives 6000; "60"
                // loses its last digit: "6". Digits past the first decimal are dropped by the
                // division.
                cps = (CPSTimesTen / 100).ToString();

                // 0.1 fix
                if (cps.Length == 1)
                {
                    // A single digit gains a leading zero so the point can go before it: 500 gives
                    // "5", then "05", then "0.5".
                    cps = "0" + cps;
                }

                if (CPSTimesTen % 1000 == 0)
                {
                    cps = cps.Substring(0, cps.Length - 1);
                }
                else
                {
                    cps = cps.Insert(cps.Length - 1, ".");
                }
            }


            return cps;
        }
    }

    void CalculateCPS()
    {
        int lvl = _level;
        // The rate is scaled by 1000 before conversion so fractions survive in an integer;
        // multiplying by level gives total income, e.g. 0.5 → 500, × 3 = 1500.
        CPSTimesTen = new BigInteger(_baseIncomeRate * 1000f);
        CPSTimesTen *= lvl;
    }

    void Awake()
    {
        // Copies the inspector rate into the obscured field once; later edits to BaseIncomeRate do
        // not change income.
        _baseIncomeRate = BaseIncomeRate;
        _prevLevel = 0;
        _level = 0;
        _currentArrayIdx = 0;
        _lastVisualUpdateLevel = -1;

        // Characters start at the positive edge; with the default distance of 5 this lies outside
        // the ±4.6 band that Animate and UpdateVisual treat as standing at rest.
        if (IsCharacter)
        {
            Vector3 pos = this.transform.position;
            pos.x = WalkingDistance;
            this.transform.position = pos;
        }
    }

    void Start()
    {
        // Falls back to a skeleton on the same GameObject; the completion handler is attached only
        // here, to whichever skeleton is set at Start.
        if (SpineAnimation == null)
        {
            SpineAnimation = this.gameObject.GetComponent<SkeletonAnimation>();
        }

        SpineAnimation.state.Complete += OnCompleteAnimation;
    }

    [ContextMenu("Animate")]
    public bool Animate()
	{
        // Returns true only when an animation was started; Zentevik upgrades, a running cooldown
        // and level 0 all return false.
        if (IsZentevik)
        {
            return false;
        }

        if(AnimationTime > 0)
        {
            return false;
        }

        if (Level > 0)
        {
            // The cooldown starts before the character check, so a character still mid-walk
            // returns false yet still plays the sound and blocks further calls until it runs out.
            AnimationTime = SoundEffectManager.Instance.PlaySFX(SfxType);

            if (IsCharacter)
            {
                Vector3 pos = this.transform.position;

                // Only a character outside ±4.6, at rest at an edge, starts a new walk.
                if (pos.x < -4.6 || pos.x > 4.6)
                {
                    SpineAnimation.state.SetAnimation(0, AnimationNamePrefix + UpgradesAnimCode[_currentArrayIdx] + IdleAnimationSuffix, true);
                    SpineAnimation.state.Apply(SpineAnimation.skeleton);

                    // Picks a side at random, jumps to ±WalkingDistance, then tweens linearly to
                    // the mirrored x over CharacterWalkingTime; starting at the positive side
                    // makes scale.x positive, starting at the negative side makes it negative.
                    bool isLeft = (UnityEngine.Random.Range(0, 2) == 0);
                    pos.x = (isLeft ? WalkingDistance : -WalkingDistance);
                    this.transform.position = pos;

                    pos.x *= -1;

                    iTween.MoveTo(this.gameObject, iTween.Hash(
                        "position", pos,
                        "time", CharacterWalkingTime,
                        "easetype", iTween.EaseType.linear
                    ));

                    Vector3 localScale = this.transform.localScale;
                    if (isLeft)
                    {
                        localScale.x = (localScale.x > 0 ? localScale.x : -localScale.x);
                    }
                    else
                    {
                        localScale.x = (localScale.x < 0 ? localScale.x : -localScale.x);
                    }

                    this.transform.localScale = localScale;

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Non-character upgrades replay their idle once only for stages marked looping;
                // otherwise nothing plays and false is returned.
                if (UpgradesIsLooping[_currentArrayIdx])
                {
                    SpineAnimation.state.SetAnimation(0, AnimationNamePrefix + UpgradesAnimCode[_currentArrayIdx] + IdleAnimationSuffix, false);
                    SpineAnimation.state.Apply(SpineAnimation.skeleton);

                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }
    }

    public void UpdateVisual()
    {
        UpdateVisual(false);
    }

    public void UpdateVisual(bool instant)
    {
        // Skips work when the level has not changed since the last recorded update, so callers may
        // call it freely.
        if (_lastVisualUpdateLevel == _level)
        {
            return;
        }

        // if Level is zero, show empty animation only
        if (_level == 0)
        {
            // Zentevik loops the empty animation and returns before recording the level, so it
            // re-runs on every call at level 0.
            if(IsZentevik)
            {
                SpineAnimation.state.SetAnimation(0, AnimationNamePrefix + EmptyAnimationSuffix, true);
                SpineAnimation.state.Apply(SpineAnimation.skeleton);
                return;
            }
            else
            {
                SpineAnimation.state.SetAnimation(0, AnimationNamePrefix + EmptyAnimationSuffix, false);
                SpineAnimation.state.Apply(SpineAnimation.skeleton);

                if (IsCharacter)
                {
                    Vector3 pos = this.transform.position;
                    // Places a character at x = 5, outside the ±4.6 band, ready for its next walk.
                    pos.x = 5;
                    this.transform.position = pos;
                }
            }
        }
        // else, update visual level 
        else
        {
            if (UpgradesAnimCode.Length > 0)
            {
                bool found = false;
                int j = 0, stageEnd = 0;
                // Finds the stage by summing lengths until the level is below the running end; the
                // last stage takes every level past the others, so its own length is never read.
                // With {10,10,10}: level 5 gives stage 0, 10 gives 1, 25 and 50 give 2.
                while (!found && j < UpgradesAnimCode.Length - 1)
                {
                    stageEnd += UpgradesLevelLength[j];
                    if (_level < stageEnd)
                    {
                        found = true;
                    }
                    else
                    {
                        j++;
                    }
                }

                _currentArrayIdx = j;

                // Instant updates play no sound, and a running cooldown is not restarted.
                if(!instant && AnimationTime <= 0)
                {
                    AnimationTime = SoundEffectManager.Instance.PlaySFX(SfxType);
                }

                if (IsCharacter)
                {
                    Vector3 pos = this.transform.position;

                    // A character changes animation only on a non-instant update while at an edge:
                    // it appears at a random x in 1.5–2.5, plays the stage's buy then idle
                    // animation, and walks to x = -5 after waiting 1.5 × BuyAnimationDuration,
                    // taking 0.75 × CharacterWalkingTime.
                    if (!instant)
                    {
                        if (pos.x < -4.6 || pos.x > 4.6)
                        {
                            {
                                pos.x = UnityEngine.Random.Range(1.5f, 2.5f);
                                this.transform.position = pos;

                                pos.x = -5;

                                iTween.MoveTo(this.gameObject, iTween.Hash(
                                    "position", pos,
                                    "time", CharacterWalkingTime * 0.75,
                                    "easetype", iTween.EaseType.linear,
                                    "delay", BuyAnimationDuration * 1.5f
                                ));

                                SpineAnimation.state.ClearTracks();
                                SpineAnimation.state.SetAnimation(0, AnimationNamePrefix + UpgradesAnimCode[j] + BuyAnimationSuffix, false);
                                SpineAnimation.state.AddAnimation(0, AnimationNamePrefix + UpgradesAnimCode[j] + IdleAnimationSuffix, UpgradesIsLooping[j], 0.0f);
                                SpineAnimation.state.Apply(SpineAnimation.skeleton);
                            }
                        }
                    }
                }
                else
                {
                    // Tracks are cleared so the new stage's animation replaces anything queued;
                    // instant updates go straight to idle, others play the buy animation with idle
                    // queued behind it.
                    SpineAnimation.state.ClearTracks();

                    if (instant)
                    {
                        SpineAnimation.state.SetAnimation(0, AnimationNamePrefix + UpgradesAnimCode[j] + IdleAnimationSuffix, UpgradesIsLooping[j]);
                        SpineAnimation.state.Apply(SpineAnimation.skeleton);
                    }
                    else
                    {
                        if (IsZentevik)
                        {
                            SpineAnimation.state.SetAnimation(0, AnimationNamePrefix + UpgradesAnimCode[j] + BuyAnimationSuffix, true);
                            SpineAnimation.state.AddAnimation(0, AnimationNamePrefix + UpgradesAnimCode[j] + IdleAnimationSuffix, UpgradesIsLooping[j], 0.0f);
                            SpineAnimation.state.Apply(SpineAnimation.skeleton);
                            // Returns early on purpose: the Zentevik buy animation is set to loop,
                            // and the last-level bookkeeping below is skipped, so a later call at
                            // the same level plays it again.
                            return;
                        }
                        else
                        {
                            SpineAnimation.state.SetAnimation(0, AnimationNamePrefix + UpgradesAnimCode[j] + BuyAnimationSuffix, false);
                            SpineAnimation.state.AddAnimation(0, AnimationNamePrefix + UpgradesAnimCode[j] + IdleAnimationSuffix, UpgradesIsLooping[j], 0.0f);
                            SpineAnimation.state.Apply(SpineAnimation.skeleton);
                        }
                    }
                }
            }
        }

        _lastVisualUpdateLevel = _level;
    }

    private void OnCompleteAnimation(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (IsZentevik)
        {
            return;
        }

        // For non-character skeletons not showing the empty animation, each completed animation
        // restarts the stage idle once while the cooldown is still running, so idle repeats for
        // the length of the sound.
        if (!IsCharacter)
        {
            if (SpineAnimation.AnimationName != AnimationNamePrefix + EmptyAnimationSuffix)
            {
                if(AnimationTime > 0)
                {
                    SpineAnimation.state.SetAnimation(0, AnimationNamePrefix + UpgradesAnimCode[_currentArrayIdx] + IdleAnimationSuffix, false);
                }
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        // Marks the OffsetMiddle point in the scene view when the object is selected.
        Gizmos.DrawSphere(this.transform.position + OffsetMiddle, 0.05f);
    }
}
