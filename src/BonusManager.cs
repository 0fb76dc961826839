/*
 * Runs the bonus panel: social links that are marked done once opened, a screenshot share and a
 * rewarded video that each have a daily cap, and prices for the reward entries. Start restores the
 * done state from PlayerPrefs, hooks ClickAds to the ads controller's finished event and loads
 * today's counters through CheckBonusAvailability. The daily counters live in _videoIteration and
 * _shareIteration. They are saved with ObscuredPrefs together with the day they were last used, so
 * a later day resets them. RefreshPrice reads the clicker's production and writes prices into
 * bonuses 0, 3 and 4.
 */
using System.Collections;
using System.IO;

using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using ScottGarland;

public class BonusManager : MonoBehaviour
{
    /// <summary>
    /// Entries are addressed by index. 0 and 4 are priced from the video multiplier, 3 from the
    /// share multiplier, and Start prices 1 and 2 from the clicker's social bonus values.
    /// </summary>
    [SerializeField] public Bonus[] bonuses;
    [SerializeField] public NativeShare ShareManager;
    [SerializeField] public GameObject BonusPanel;
    [SerializeField] public GameObject MoreGamesPanel;
    [SerializeField] public GameObject MoreGamesCoin;
    [SerializeField] public ClickerManager ClickerManager;
    [SerializeField] public Button VideoButton;
    [SerializeField] public Button ShareButton;
    [Space(10)]
    [SerializeField] public string ShareURL = string.Empty;
    [Space(5)]
    [SerializeField] public string linkFB = "https://www.facebook.com/examplestudio/";
    [SerializeField] public string linkTwitter = "https://twitter.com/examplestudio";
    [SerializeField] public string linkFansis = "https://play.google.com/store/apps/details?id=com.example.partnergame";
    [Space(5)]
    [SerializeField] public int MaxSharePerDay = 5;
    [SerializeField] public int MaxVideoPerDay = 10;
    [Space(5)]
    private int _videoIteration;
    private int _shareIteration;
    private string _shareText;
    #region Callback
    [Space(10)]
    public UnityAction OnShareClicked = () => { };
    [Space(5)]
    public UnityAction OnFBClicked = () => { };
    public UnityAction OnTwitterClicked = () => { };
    public UnityAction OnMoreGamesClicked = () => { };
    public UnityAction OnFansisClicked = () => { };
    #endregion
    #region Social Media
    public void OpenFB()
    {
        // The flag is saved before the link opens, so Start marks this entry done on every later
        // run.
        PlayerPrefs.SetInt("LikeFB", 1);
        Application.OpenURL(linkFB);
        DisableButton((int)BonusType.LIKE_FB);
        OnFBClicked.Invoke();
    }
    public void OpenTwitter()
    {
        PlayerPrefs.SetInt("FollowTwitter", 1);
        Application.OpenURL(linkTwitter);
        DisableButton((int)BonusType.FOLLOW_TWITTER);
        OnTwitterClicked.Invoke();
    }
    public void OpenFansis()
    {
        PlayerPrefs.SetInt("tm_fansis", 1);
        Application.OpenURL(linkFansis);
        DisableButton((int)BonusType.FANSIS_UNIVERSE);
        OnFansisClicked.Invoke();
    }
    /// <summary>
    /// Swaps the two panels; exactly one of them is active afterwards.
    /// </summary>
    public void ShowMoreGames(bool value)
    {
        MoreGamesPanel.SetActive(value);
        BonusPanel.SetActive(!value);
    }
    public void OnClickShare(string shareText)
    {
        _shareText = "Mainkan juragan terminal di http://studio.example/juraganterminal";
        string screenShotName = "juragan_terminal.png";
        string screenShotPath = Path.Combine(Application.persistentDataPath, screenShotName);
        // Sharing runs as a coroutine so it can wait for the screenshot file before handing its
        // path to Share.
        StartCoroutine(ShareScreenshot(screenShotName, screenShotPath));
    }

    private IEnumerator ShareScreenshot(string fileName, string path)
    {
        Application.CaptureScreenshot(fileName);
        // The two-second wait gives the screenshot capture time to write the file at path before
        // it is shared.
        yield return new WaitForSeconds(2);

        ShareManager.Share(this._shareText, path, ShareURL, string.Empty);

        OnShareClicked.Invoke();
        // The share counts toward the daily cap only after Share has been called, not when the
        // button is pressed.
        AddIterationShare();
    }

    private void AddIterationShare()
    {
        _shareIteration++;
        // Today's date is stored in the same "yyyy-M-d" form that CheckBonusAvailability parses,
        // so the count can be dropped on a later day.
        ObscuredPrefs.SetString("tm_bonus_share_time", System.DateTime.Now.ToString("yyyy-M-d"));
        ObscuredPrefs.SetInt("tm_bonus_share", _shareIteration);
        if (_shareIteration >= MaxSharePerDay)
        {
            ShareButton.interactable = false;
        }
    }
    #endregion

    void Start()
    {
        int hasLikeFB = PlayerPrefs.GetInt("LikeFB", -1);
        if (hasLikeFB == 1)
        {
            DisableButton((int)BonusType.LIKE_FB);
        }

        int hasFollowTwitter = PlayerPrefs.GetInt("FollowTwitter", -1);
        if (hasFollowTwitter == 1)
        {
            DisableButton((int)BonusType.FOLLOW_TWITTER);
        }

        bool hasFansisUniverse = PlayerPrefs.GetInt("tm_fansis", 0) == 1;
        if (hasFansisUniverse)
        {
            DisableButton((int)BonusType.FANSIS_UNIVERSE);
        }

        AdsManager adsController = UIManager.Instance.AdsController;
        // Every finished ad goes through ClickAds, which advances the daily video counter.
        adsController.OnAdFinished += this.ClickAds;

        // Loads today's counters and sets the share and video buttons from them.
        CheckBonusAvailability();

        bonuses[1].SetBonusPrice(ClickerManager.Instance.BonusFBValue.ToString());
        bonuses[2].SetBonusPrice(ClickerManager.Instance.BonusTwitterValue.ToString());
    }

    #region Bonus Manager
    public Bonus GetBonus(int idx)
    {
        if (idx >= bonuses.Length) { return null; }
        return bonuses[idx];
    }
    public void SetBonus(int idx, string name, BigInteger price, Sprite icon1, Sprite icon2)
    {
        bonuses[idx].SetBonusName(name);
        bonuses[idx].SetBonusPrice(price);
        bonuses[idx].SetIcon(0, icon1);
        bonuses[idx].SetIcon(1, icon2);
    }

    /// <summary>
    /// Amounts are held in thousandths: the tap value is multiplied by 1000 to match passive
    /// production, and each price is divided by 1000 only at the end. The base is passive
    /// production plus five times the tap value. Example: passive 2000 and tap 3 give 2000 + 15000
    /// = 17000. A multiplier of 60 gives 1020000, which is above a minimum of 100 (100000), so
    /// bonus 0 costs 1020.
    /// </summary>
    public void RefreshPrice()
    {
        ScottGarland.BigInteger kenekVal = new BigInteger(this.ClickerManager.KenekInstance.CPC.ToString());
        kenekVal *= 1000;

        ScottGarland.BigInteger val = (this.ClickerManager.GetTotalPassiveCPS()
            + kenekVal * 5);

        // The multipliers are ObscuredInt, read out as plain int to multiply the BigInteger.
        val *= (int)ClickerManager.BonusVideoMultiplier;

        // Floors the reward at the configured minimum, also in thousandths.
        if (val < (int)ClickerManager.BonusVideoMin * 1000)
        {
            val = (int)ClickerManager.BonusVideoMin * 1000;
        }

        bonuses[0].SetBonusPrice(val / 1000);

        // The base is recomputed because val was already multiplied for the previous entry.
        val = (this.ClickerManager.GetTotalPassiveCPS()
            + kenekVal * 5);

        val *= (int)ClickerManager.BonusShareMultiplier;

        if (val < (int)ClickerManager.BonusShareMin * 1000)
        {
            val = (int)ClickerManager.BonusShareMin * 1000;
        }

        bonuses[3].SetBonusPrice(val / 1000);

        val = (this.ClickerManager.GetTotalPassiveCPS()
            + kenekVal * 5);

        val *= (int)ClickerManager.BonusVideoMultiplier;
        // Same as bonus 0 but ten times larger, with the same minimum floor.
        val *= 10;

        if (val < (int)ClickerManager.BonusVideoMin * 1000)
        {
            val = (int)ClickerManager.BonusVideoMin * 1000;
        }

        bonuses[4].SetBonusPrice(val / 1000);
    }
    #endregion
    /// <summary>
    /// Hides the entry's button and shows its done icon; nothing in this class shows the button
    /// again.
    /// </summary>
    void DisableButton(int index)
    {
        bonuses[index].BonusButton.SetActive(false);
        bonuses[index].DoneIcon.SetActive(true);
    }

    /// <summary>
    /// The daily cap wins over value: once it is reached, the button stays off whatever the caller
    /// asks.
    /// </summary>
    public void ActivateVideoButton(bool value)
    {
        if (_videoIteration >= MaxVideoPerDay)
        {
            VideoButton.interactable = false;
            return;
        }
        VideoButton.interactable = value;
    }

    public void CheckBonusAvailability()
    {
        // Both dates are reduced to whole days since a fixed epoch, and the "yyyy-M-d" format
        // drops the time of day. With no stored date the default is today, so the difference is 0
        // and the stored count (default 0) is used. A stored day one earlier gives a difference of
        // 1 and resets the counter.
        System.DateTime date = System.Convert.ToDateTime(System.DateTime.Now.ToString("yyyy-M-d"));
        System.DateTime storedDate = System.Convert.ToDateTime(ObscuredPrefs.GetString("tm_bonus_video_time", System.DateTime.Now.ToString("yyyy-M-d")));
        System.TimeSpan difference = date - new System.DateTime(1990, 1, 1);
        System.TimeSpan storedDifference = storedDate - new System.DateTime(1990, 1, 1);

        if ((difference.Days - storedDifference.Days) > 0)
        {
            // The reset is only in memory; the next ClickAds or AddIterationShare writes the new
            // date and count.
            _videoIteration = 0;
        }
        else
        {
            _videoIteration = ObscuredPrefs.GetInt("tm_bonus_video", 0);
        }

        storedDate = System.Convert.ToDateTime(ObscuredPrefs.GetString("tm_bonus_share_time", System.DateTime.Now.ToString("yyyy-M-d")));
        storedDifference = storedDate - new System.DateTime(1990, 1, 1);

        if ((difference.Days - storedDifference.Days) > 0)
        {
            _shareIteration = 0;
        }
        else
        {
            _shareIteration = ObscuredPrefs.GetInt("tm_bonus_share", 0);
        }

        if (_shareIteration >= MaxSharePerDay)
        {
            ShareButton.interactable = false;
        }

        CheckAdsAvailable();
    }

    public void ClickAds()
    {
        // Counts one view, saves it with today's date and re-evaluates the button, so the cap
        // applies as soon as the last allowed video ends.
        _videoIteration++;
        ObscuredPrefs.SetString("tm_bonus_video_time", System.DateTime.Now.ToString("yyyy-M-d"));
        ObscuredPrefs.SetInt("tm_bonus_video", _videoIteration);
        CheckAdsAvailable();
    }

    public void CheckAdsAvailable()
    {
        // The video button is on only when an ad is loaded and today's count is below
        // MaxVideoPerDay.
        if (UIManager.Instance.AdsController.IsAdReady())
        {
            if (_videoIteration < MaxVideoPerDay)
            {
                VideoButton.interactable = true;
            }
            else
            {
                VideoButton.interactable = false;
            }
        }
        else
        {
            VideoButton.interactable = false;
        }
    }
}
