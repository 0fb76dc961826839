using System.Collections.Generic;
using ScottGarland;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The coin and rate display, the floating tap points, the tap counter the multiplier samples and
/// the celengan (piggy bank) that fills with taps. Each full level throws one THR egg
/// (OnCelenganUpgrade); a full celengan asks CelenganAdsOffer, which then raises OnTapMax.
/// </summary>
public class TapCounterController : MonoBehaviour
{
    public Text[] CoinTexts = new Text[0];
    public Text[] TPSTexts = new Text[0];

    [Header("Tap Points")]
    public GameObject PointPrefab;
    public GameObject THRPointPrefab;
    public Transform PointParent;
    public float PointLifeTime = 0.8f;
    public float PointSpeed = 150f;

    [Header("Celengan")]
    public CelenganAdsOffer AdsOffer;
    public Image CelenganImage;
    public Sprite[] CelenganSprites = new Sprite[0];
    public Image CelenganFill;
    public int TapsPerLevel = 100;
    public int MaxLevel = 3;

    public UnityAction OnTap = delegate { };
    /// <summary>
    /// A public field, not an event: CelenganAdsOffer invokes it once the offer is answered.
    /// </summary>
    public UnityAction OnTapMax = delegate { };
    public UnityAction OnCelenganUpgrade = delegate { };

    private class Point
    {
        public GameObject Prefab;
        public GameObject Obj;
        public float Life;
    }

    private readonly List<Point> _points = new List<Point>();
    private BigInteger _coin = 0;
    private int _tapCounter;
    private int _celenganTap;
    private int _celenganLevel;

    private void Awake()
    {
        _celenganTap = PlayerPrefs.GetInt("tm_thr_tap", 0);
        _celenganLevel = PlayerPrefs.GetInt("tm_thr_level", 0);
        UpdateCelengan();
    }

    private void Update()
    {
        foreach (Point p in _points)
        {
            if (!p.Obj.activeSelf)
                continue;
            p.Life -= Time.deltaTime;
            p.Obj.transform.position += Vector3.up * PointSpeed * Time.deltaTime;
            if (p.Life <= 0f)
                p.Obj.SetActive(false);
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            SaveCelengan();
    }

    private void OnApplicationQuit()
    {
        SaveCelengan();
    }

    private void OnDestroy()
    {
        SaveCelengan();
    }

    public void SetCoin(BigInteger coin)
    {
        _coin = coin;
        foreach (Text t in CoinTexts)
            t.text = NumberModifier.ModifyNumber(coin.ToString(), true);
    }

    public BigInteger GetCoin()
    {
        return _coin;
    }

    /// <summary>
    /// The rate comes scaled by 1000 and is shown with one decimal: 12345 shows as 12,3.
    /// </summary>
    public void SetTPS(BigInteger tpsTimesTen)
    {
        if (tpsTimesTen < 0)
            tpsTimesTen = 0;
        BigInteger tenth = tpsTimesTen % 1000 / 100;
        string tps = (tpsTimesTen / 1000).ToString() + (tenth == 0 ? string.Empty : "." + tenth);
        foreach (Text t in TPSTexts)
            t.text = NumberModifier.ModifyNumber(tps, true) + " per detik";
    }

    public void ShowPoint(Vector2 position, string amount)
    {
        SpawnPoint(PointPrefab, position, "+" + NumberModifier.ModifyNumber(amount, true));
    }

    public void ShowTHRPoint(Vector2 position, string amount)
    {
        SpawnPoint(THRPointPrefab, position, "+" + NumberModifier.ModifyNumber(amount, true));
    }

    /// <summary>
    /// Called once per paying tap: counts it for the multiplier and fills the celengan.
    /// </summary>
    public void AddTap()
    {
        _tapCounter++;
        SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.Tap);

        _celenganTap++;
        if (_celenganTap >= TapsPerLevel)
        {
            _celenganTap = 0;
            _celenganLevel++;
            SoundEffectManager.Instance.PlayCelengan(Mathf.Min(_celenganLevel, SoundEffectManager.Instance.Celengan.Length) - 1);
            if (_celenganLevel >= MaxLevel)
            {
                // The full celengan breaks and starts empty again; the offer decides the boost.
                _celenganLevel = 0;
                SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.THR);
                AdsOffer.CallAdsOffer();
            }
            else
            {
                OnCelenganUpgrade();
            }
            SaveCelengan();
        }
        UpdateCelengan();

        OnTap();
    }

    public int GetTapCounter()
    {
        return _tapCounter;
    }

    public void ResetTapCounter()
    {
        _tapCounter = 0;
    }

    private void SpawnPoint(GameObject prefab, Vector2 position, string text)
    {
        Point point = _points.Find(p => p.Prefab == prefab && !p.Obj.activeSelf);
        if (point == null)
        {
            point = new Point { Prefab = prefab, Obj = Instantiate(prefab, PointParent) };
            _points.Add(point);
        }
        point.Obj.transform.position = position;
        point.Obj.GetComponentInChildren<Text>(true).text = text;
        point.Life = PointLifeTime;
        point.Obj.SetActive(true);
    }

    private void UpdateCelengan()
    {
        CelenganImage.sprite = CelenganSprites[_celenganLevel];
        CelenganFill.fillAmount = (float)_celenganTap / TapsPerLevel;
    }

    private void SaveCelengan()
    {
        PlayerPrefs.SetInt("tm_thr_tap", _celenganTap);
        PlayerPrefs.SetInt("tm_thr_level", _celenganLevel);
    }
}
