/*
 * Turns screen touches into damage. Update rate-limits new touches with a small pool of cooldown
 * slots and ignores touches while UI is open or too near the bottom edge. Each accepted touch goes
 * to DoDamage, which scales the level-based CPC by multiplier, mudik, double-coin and bonus-time
 * factors and sends the result through GiveDamage and the point popup.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using UnityEngine.Events;

public class Kenek : MonoBehaviour
{
    public UnityAction<Vector2, long> GiveDamage = delegate(Vector2 position, long damage) { };
    public GamePrice Price;

    [Header("Data")]
    [Tooltip("Coin per second base rate")]
    public ObscuredLong CPC = 1;

    public int MaxClickPerFrame = 2;
    public float ClickDelay = 0.1f;

    public float ClickButtomLimit = 0.275f;
    public float BottomPixel = 60f;

    private ObscuredInt _level;
    private float[] _clickDelays = null;
    private int _availClickCount;

    private InAppPurchaser _iapController;
    private FlyingMultiplierController _takoController;

    [NonSerialized]
    public Angkot AngkotInstance;

    /// <summary>
    /// AngkotInstance must be assigned before this setter runs; it recomputes CPC and the price
    /// from the clamped level.
    /// </summary>
    public int Level
    {
        get { return _level; }
        set
        {
            _level = value;

            if (_level < 0)
            {
                _level = 0;
            }

            AngkotInstance.Level = value;
            CalculateCPC();

            Price.CalculatePrice(_level);
        }
    }

    public bool IsMaxLevel
    {
        get { return _level >= 50; }
    }

    private void Awake()
    {
        _clickDelays = new float[MaxClickPerFrame];
        for (int i = 0; i < MaxClickPerFrame; i++)
        {
            _clickDelays[i] = 0f;
        }
        // One token per slot; a token is spent per accepted touch and returned when that slot's
        // cooldown runs out.
        _availClickCount = MaxClickPerFrame;

        CalculateCPC();

        Price.CalculatePrice(_level);
    }

    private void Start()
    {
        _iapController = UIManager.Instance.IapController;
        _takoController = ClickerManager.Instance.TakoController;
    }

    /// <summary>
    /// Starts the cooldown in the first idle slot; with the defaults at most 2 touches land per 0.1
    /// s.
    /// </summary>
    public void DelayClick()
    {
        for (int i = 0; i < MaxClickPerFrame; i++)
        {
            if (_clickDelays[i] <= 0f)
            {
                _clickDelays[i] = ClickDelay;
                break;
            }
        }
    }

    private void Update()
    {
        for (int i = 0; i < MaxClickPerFrame; i++)
        {
            if (_clickDelays[i] > 0f)
            {
                _clickDelays[i] -= Time.deltaTime;
                if (_clickDelays[i] <= 0f)
                {
                    _availClickCount++;
                }
            }
        }

        if (!UIManager.Instance.IsUiOpened)
        {
            float bottomPixel = 0f;
            if (UIManager.Instance.IsUiBottomOpened)
            {
                // Screen y grows upward, so with the bottom panel open on a 1920-pixel screen,
                // touches below 528 pixels are ignored.
                bottomPixel = ClickButtomLimit * Screen.height;
            }
            else
            {
                bottomPixel = BottomPixel;
            }

            if (Input.touches.Length > 0)
            {
                foreach (Touch touch in Input.touches)
                {
                    if (touch.phase == TouchPhase.Began && _availClickCount > 0)
                    {
                        if (touch.position.y > bottomPixel)
                        {
                            _availClickCount--;
                            DelayClick();
                            DoDamage(touch.position);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// CPC doubles per level: level 0 gives 1, level 10 gives 1024.
    /// </summary>
    private void CalculateCPC()
    {
        CPC = 1;
        CPC <<= _level;
    }

    /// <summary>
    /// Drops z and reuses the 2D overload.
    /// </summary>
    private void DoDamage(Vector3 position)
    {
        DoDamage(new Vector2(position.x, position.y));
    }

    private void DoDamage(Vector2 position)
    {
        // The factors multiply. Level 3 (CPC 8) at multiplier level 1 gives 16; mudik makes it
        // 160, double coin 320 and bonus time 640. The permanent purchase and the tako bonus do
        // not stack.
        long damage = CPC * (UIManager.Instance.MultiplierController.MultiplierLevel + 1);
        damage *= UIManager.Instance.MudikController.IsMultiplied ? 10 : 1;

        if (_iapController.HasBoughtPermanent)
        {
            damage *= 2;
        }
        else
        {
            damage *= _takoController.HasTakoBonus ? 2 : 1;
        }

        if (LebaranBonusTapController.Instance != null && LebaranBonusTapController.Instance.IsBonusTime)
        {
            damage *= 2;
        }

        UIManager.Instance.TapController.ShowPoint(position, string.Empty + damage);

        GiveDamage(position, damage);
        AngkotInstance.PlayDamagedAnimation();
    }

    public void UpdateVisual(bool isInstantUpdate)
    {
        AngkotInstance.UpdateVisual(isInstantUpdate);
    }
}
