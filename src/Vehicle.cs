/*
 * Displays a vehicle, an angkot, bus or rocket, through several Spine skeletons: a body, a
 * passenger layer and, for angkot and bus, stacked accessory upgrades. Respawn picks the type and
 * a random variation, sets idle and clears passengers; ShowPenumpang switches the passenger
 * animation by level; UpdateVisual chooses which accessory skeletons show for the current Level.
 * SetAnimation builds names from prefixes, the two-digit variation and a per-state suffix, and
 * ApplyAnimation then applies them, so the two are called as a pair. Setting Level alone changes
 * nothing on screen until UpdateVisual runs.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class Vehicle : MonoBehaviour
{
    public enum EnemyType
    {
        ANGKOT = 0,
        BUS = 1,
        ROCKET = 2
    }
    /// <summary>
    /// The numeric values index AnimationSuffix, AnimationDuration, AnimationLoop and
    /// RocketAnimationSuffix, so those arrays must keep this order.
    /// </summary>
    public enum EnemyAnimation
    {
        SPAWN = 0,
        IDLE = 1,
        HIT = 2,
        DIE = 3
    }

    public EnemyType VehicleType;

    public Transform DoorAngkot;
    public Transform DoorBus;
    public Transform DoorRocket;

    /// <summary>
    /// Passenger levels for angkot and bus are shown only below this value; the rocket shows its
    /// full animation at this value and above.
    /// </summary>
    public const int MAX_PENUMPANG_LEVEL = 5;

    public GameObject AngkotContainer;
    public GameObject RocketContainer;

    [Header("Animation Data")]
    public Animation CarAnimation;

    [Header("Angkot Data")]
    public SkeletonAnimation AngkotSkeleton;

    [Header("Bus Data")]
    public SkeletonAnimation BusSkeleton;

    [Header("Visual Penumpang Data")]
    public SkeletonAnimation PenumpangSkeleton;

    [Header("Upgrades Data")]
    public SkeletonAnimation[] UpgradesSkeleton;

    public SkeletonAnimation RocketBodySkeleton;
    public SkeletonAnimation RocketPassengerSkeleton;

    private int _level;
    private int _penumpangLevel;

    public int Level
    {
        get { return _level; }
        set {
            _level = value;
            if(_level < 0)
            {
                _level = 0;
            }
        }
    }

    /// <summary>
    /// 1-based variation picked on respawn, written as two digits in animation names.
    /// </summary>
    public int VariationIdx = 1;

    /// <summary>
    /// With these defaults only IDLE has a suffix, so spawn, hit and die requests change nothing on
    /// angkot and bus skeletons.
    /// </summary>
    public string[] AnimationSuffix = new string[] { "", "idle", "", "" };
    public float[] AnimationDuration = new float[] { 0.9f, 0.5f, 0.9f, 0.5f };
    public bool[] AnimationLoop = new bool[] { false, true, false, false  };

    public string AngkotPrefix = "c_angkot_";
    public int AngkotTypeNum = 5;
    public string BusPrefix = "c_bus_";
    public int BusTypeNum = 3;
    public string PenumpangPrefix = "acc_penumpang_01_";
    public string PenumpangBusPrefix = "acc_penumpangbus_01_";
    public string[] UpgradesPrefix = new string[] { "acc_wifi_" };
    public string[] UpgradesBusPrefix = new string[] { "acc_wifi_" };
    /// <summary>
    /// Level range per accessory: the first three use both ends inclusively; later ones run from
    /// their own minimum up to the next one's minimum, the last up to its own maximum.
    /// </summary>
    public int[] UpgradesMinLevel = new int[] { 1 };
    public int[] UpgradesMaxLevel = new int[] { -1 };

    [Header("Rocket Data")]
    public string[] RocketAnimationSuffix = new string[] { "buy", "idle", "", "full" };

    private int _lastVisualUpdateLevel = -1;

	private void Awake()
	{
        VariationIdx = 1;

        _penumpangLevel = 0;
        // A missing angkot skeleton logs an error and disables this component, so Start and its
        // first Respawn do not run while it stays disabled.
        CheckNull(AngkotSkeleton, "AngkotSkeleton");

        // The Animation on this GameObject replaces any inspector value; PlayDamagedAnimation
        // plays its default clip.
        CarAnimation = GetComponent<Animation>();
	}

	private void Start()
	{
		Respawn(EnemyType.ANGKOT);
	}

	void CheckNull(Object go, string name) {
		if (go == null) {
			Debug.LogError("Please set " + name + " at Enemy component on " + name);
			this.enabled = false;
		}
	}

	public void PlayDamagedAnimation() {
		CarAnimation.Play();
	}

	public void Respawn()
    {
        Respawn(EnemyType.ANGKOT);
    }

    public void Respawn(EnemyType type)
    {
        VehicleType = type;

        if (VehicleType == EnemyType.ANGKOT || VehicleType == EnemyType.BUS)
        {
            AngkotContainer.SetActive(true);
            RocketContainer.SetActive(false);

            // Random.Range with int bounds excludes the maximum, so adding 1 gives 1–5 for angkots
            // and 1–3 for buses with the default counts.
            VariationIdx = UnityEngine.Random.Range(0, VehicleType == EnemyType.ANGKOT ? AngkotTypeNum : BusTypeNum) + 1;
            AngkotSkeleton.gameObject.SetActive(VehicleType == EnemyType.ANGKOT);
            BusSkeleton.gameObject.SetActive(VehicleType == EnemyType.BUS);
        }
        else
        {
            AngkotContainer.SetActive(false);
            RocketContainer.SetActive(true);

            VariationIdx = 1;
        }
        
        SetAnimation(EnemyAnimation.IDLE);
        ApplyAnimation();

        // The new vehicle shows no passengers yet, so the next level shown sets its own animation.
        _penumpangLevel = -1;
        ShowPenumpang(false, 0);
    }

	public void Die()
	{
        SetAnimation(EnemyAnimation.DIE);
        ApplyAnimation();

        // At level 5 the angkot and bus branch leaves passengers unchanged, since only levels
        // below 5 are handled; the rocket switches to its full animation.
        ShowPenumpang(true, Vehicle.MAX_PENUMPANG_LEVEL);
    }

    public void ShowPenumpang(bool show, int penumpangLevel)
    {
        if (VehicleType == EnemyType.ANGKOT || VehicleType == EnemyType.BUS)
        {
            // Levels of 5 and above are ignored for angkot and bus; show false or a level of 0 or
            // less hides the passengers.
            if (penumpangLevel < Vehicle.MAX_PENUMPANG_LEVEL)
            {
                if (show && penumpangLevel > 0)
                {
                    if (!PenumpangSkeleton.gameObject.activeSelf)
                    {
                        PenumpangSkeleton.gameObject.SetActive(true);
                    }

                    // The animation restarts only when the level changes; level 3 in an angkot
                    // gives "acc_penumpang_01_" + "03_idle".
                    if (_penumpangLevel != penumpangLevel)
                    {
                        _penumpangLevel = penumpangLevel;
                        PenumpangSkeleton.state.SetAnimation(0, (VehicleType == EnemyType.ANGKOT ? PenumpangPrefix : PenumpangBusPrefix) + "0" + penumpangLevel + "_" + AnimationSuffix[(int)EnemyAnimation.IDLE], AnimationLoop[(int)EnemyAnimation.IDLE]);
                        PenumpangSkeleton.state.Apply(PenumpangSkeleton.skeleton);
                    }
                }
                else
                {
                    if (PenumpangSkeleton.gameObject.activeSelf)
                    {
                        PenumpangSkeleton.gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            // The rocket passenger is always visible; it loops idle below level 4, plays idle once
            // at 4, and plays the full animation once at 5 or more.
            RocketPassengerSkeleton.gameObject.SetActive(true);

            if (_penumpangLevel != penumpangLevel)
            {
                _penumpangLevel = penumpangLevel;
                RocketPassengerSkeleton.state.SetAnimation(0, _penumpangLevel >= MAX_PENUMPANG_LEVEL ? "c_rpassenger_01_full" : "c_rpassenger_01_idle", _penumpangLevel < (MAX_PENUMPANG_LEVEL - 1));
                RocketPassengerSkeleton.state.Apply(RocketPassengerSkeleton.skeleton);
            }
        }
    }

    public void UpdateVisual(bool isInstantUpdate)
    {
        if (_lastVisualUpdateLevel == _level)
        {
            return;
        }

        int i = 0;
        // The first three accessories toggle on their inclusive range. For later ones the loop
        // stops at the first whose tier holds the level, leaving i on it; if none does, i ends at
        // the array length. With minimums 10 and 20 at entries 3 and 4 and a maximum of 30 at
        // entry 4, level 15 stops at 3.
        for (; i < UpgradesSkeleton.Length; i++)
        {
            if (i < 3)
            {
                if (_level >= UpgradesMinLevel[i] && _level <= UpgradesMaxLevel[i])
                {
                    UpgradesSkeleton[i].gameObject.SetActive(true);
                }
                else
                {
                    UpgradesSkeleton[i].gameObject.SetActive(false);
                }
            }
            else
            {
                int tierStart = UpgradesMinLevel[i];
                int tierEnd = (i + 1 >= UpgradesMinLevel.Length ? UpgradesMaxLevel[i] : UpgradesMinLevel[i + 1]);
                if (_level >= tierStart && _level < tierEnd)
                {
                    break;
                }
            }
        }

        // From index 3 on, only the entry found above stays active, so at most one higher tier
        // shows.
        for (int j = 3; j < UpgradesSkeleton.Length; j++)
        {
            UpgradesSkeleton[j].gameObject.SetActive(j == i);
        }

        // Idle is set again after toggling so newly shown accessories get their animation; the
        // level is recorded only afterwards.
        SetAnimation(EnemyAnimation.IDLE, isInstantUpdate);
        ApplyAnimation();

        _lastVisualUpdateLevel = _level;
    }

    private void SetAnimation(EnemyAnimation animationType)
    {
        SetAnimation(animationType, true);
    }

    private void SetAnimation(EnemyAnimation animationType, bool isInstantUpdate)
    {
        int animationTypeIndex = (int)animationType;

        if (VehicleType == EnemyType.ANGKOT || VehicleType == EnemyType.BUS)
        {
            // An empty suffix skips the update entirely, leaving the current animations playing.
            if (AnimationSuffix[animationTypeIndex].Length > 0)
            {
                if (AngkotSkeleton.gameObject.activeSelf)
                {
                    // Variation 3 with the idle suffix gives "c_angkot_03_idle"; variations of 10
                    // and above get no leading zero.
                    AngkotSkeleton.state.SetAnimation(0, AngkotPrefix + (VariationIdx >= 10 ? "" + VariationIdx : "0" + VariationIdx) + "_" + AnimationSuffix[animationTypeIndex], AnimationLoop[animationTypeIndex]);
                }
                if (BusSkeleton.gameObject.activeSelf)
                {
                    BusSkeleton.state.SetAnimation(0, BusPrefix + (VariationIdx >= 10 ? "" + VariationIdx : "0" + VariationIdx) + "_" + AnimationSuffix[animationTypeIndex], AnimationLoop[animationTypeIndex]);
                }

                // Only active accessories are set; each uses its own prefix plus the suffix alone,
                // e.g. "acc_wifi_idle".
                for (int i = 0; i < UpgradesSkeleton.Length; i++)
                {
                    if (UpgradesSkeleton[i].gameObject.activeSelf)
                    {
                        if (isInstantUpdate)
                        {
                            UpgradesSkeleton[i].state.SetAnimation(0, (VehicleType == EnemyType.ANGKOT ? UpgradesPrefix[i] : UpgradesBusPrefix[i]) + AnimationSuffix[animationTypeIndex], AnimationLoop[animationTypeIndex]);
                        }
                        else
                        {
                            UpgradesSkeleton[i].state.SetAnimation(0, (VehicleType == EnemyType.ANGKOT ? UpgradesPrefix[i] : UpgradesBusPrefix[i]) + AnimationSuffix[animationTypeIndex], AnimationLoop[animationTypeIndex]);
                        }
                    }
                }
            }
        }
        else
        {
            if (RocketAnimationSuffix[animationTypeIndex].Length > 0)
            {
                // The rocket takes its suffix from RocketAnimationSuffix but its loop flag from
                // the shared AnimationLoop, giving RocketBodyPrefix + "01_idle" for the default
                // variation of 1.
                RocketBodySkeleton.state.SetAnimation(0, RocketBodyPrefix + (VariationIdx >= 10 ? "" + VariationIdx : "0" + VariationIdx) + "_" + RocketAnimationSuffix[animationTypeIndex], AnimationLoop[animationTypeIndex]);
            }
        }
    }

    /// <summary>
    /// Prefix for rocket body animation names, set in the inspector and read by SetAnimation.
    /// </summary>
    public string RocketBodyPrefix;

    private void ApplyAnimation()
    {
        if (VehicleType == EnemyType.ANGKOT || VehicleType == EnemyType.BUS)
        {
            // Angkot and bus skeletons are both applied whatever their active state, accessories
            // only when active; the rocket passenger is applied separately in ShowPenumpang.
            AngkotSkeleton.state.Apply(AngkotSkeleton.skeleton);
            BusSkeleton.state.Apply(BusSkeleton.skeleton);

            for (int i = 0; i < UpgradesSkeleton.Length; i++)
            {
                if (UpgradesSkeleton[i].gameObject.activeSelf)
                {
                    UpgradesSkeleton[i].state.Apply(UpgradesSkeleton[i].skeleton);
                }
            }
        }
        else
{
            RocketBodySkeleton.state.Apply(RocketBodySkeleton.skeleton);
        }
    }
}
