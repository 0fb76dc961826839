/*
 * Holds the same level, income and price data as the animated terminal upgrade, without any Spine,
 * sound or character behaviour. Setting Level clamps it at 0 and recomputes income and price; it
 * raises no callback, so callers read CPS or Price themselves afterwards.
 */
using System;
using System.Globalization;
using UnityEngine;
using ScottGarland;
using UnityEngine.Events;
using Spine.Unity;
using Spine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TerminalUpgradeNoVisual : MonoBehaviour
{
    public UnityEngine.Sprite Icon;

    [Header("Data")]
    public string NameLabel = "Upgrade X";
    public BigInteger CPSTimesTen = 0;
    public float BaseIncomeRate = 0.1f;
    [Tooltip("Coin per second base rate")] public GamePrice Price;
    public string ToolTipText;

    private int _prevLevel = 0;
    /// <summary>
    /// Level and base rate use the anti-cheat library's obscured types; reads convert them to int
    /// and float.
    /// </summary>
    private ObscuredInt _level = 0;
    private int _currentArrayIdx = 0;
    private int _lastVisualUpdateLevel = -1;
    private ObscuredFloat _baseIncomeRate;

	public int Level
    {
        get { return _level; }
        set {
            _prevLevel = _level;
            _level = value;
            if (_level < 0)
            {
                _level = 0;
            }
            CalculateCPS();
            Price.CalculatePrice(_level);
        }
    }

    public bool IsMaxLevel
    {
        get { return _level >= 50; }
    }

    public string BaseIncomeRateStr
    {
        get
        {
            if ((float)_baseIncomeRate < 1f)
            {
                // Rates below 1 show one truncated decimal, e.g. 0.25 gives "0.2"; larger ones
                // print as a decimal, or as integer text for whole or exponent-form values.
                return "0." + ((int)((float)_baseIncomeRate * 10f));
            }
            else
            {
                string rateStr = ((float)_baseIncomeRate).ToString(CultureInfo.InvariantCulture);
                rateStr = rateStr.ToUpper(CultureInfo.CurrentCulture).Trim();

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
                // Income 1500 (rate 0.5, level 3) shows "1.5"; 6000 shows "6"; 500 becomes "05"
                // and then "0.5".
                cps = (CPSTimesTen / 100).ToString();

                // 0.1 fix
                if (cps.Length == 1)
                {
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
        // Scaling the rate by 1000 before multiplying by level keeps fractional rates as an
        // integer.
        CPSTimesTen = new BigInteger(_baseIncomeRate * 1000f);
        CPSTimesTen *= lvl;
    }

    void Awake()
    {
        // Copies the inspector rate once; later edits to BaseIncomeRate do not change income.
        _baseIncomeRate = BaseIncomeRate;
        _prevLevel = 0;
        _level = 0;
        _currentArrayIdx = 0;
        _lastVisualUpdateLevel = -1;
    }
}
