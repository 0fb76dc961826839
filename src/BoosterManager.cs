/*
 * Fills the booster list and manages its help popups. Start subscribes InitializeBoosterCoin to
 * the double-earnings toggles and to the permanent purchase, so coin amounts are rewritten
 * whenever the multiplier can change. It also hides booster 0's buy button when the permanent item
 * is owned. Each booster's HelpButton gets its index and reports openings to ShowHelp, which keeps
 * one popup tracked in _helpIndex; Update closes it on the next touch.
 */
using UnityEngine;
using ScottGarland;

public class BoosterManager : MonoBehaviour
{
    #region Booster Variables

    [SerializeField] public Booster[] boosters;
    [SerializeField] public InAppPurchaser InAppPurchaser;

    private bool _isHelpActive;
    /// <summary>
    /// Index of the booster whose help is open, or -1 when none is; Update reacts to touches only
    /// while it is 0 or more.
    /// </summary>
    private int _helpIndex = -1;
    #endregion
    #region Unity Function
    void Start()
    {
        ClickerManager.Instance.TakoController.On2XTakoEnabled += InitializeBoosterCoin;
        ClickerManager.Instance.TakoController.On2XTakoDisabled += InitializeBoosterCoin;
        this.InAppPurchaser.OnPermanentBought += InitializeBoosterCoin;
        // Two handlers share this event, so the amounts are recomputed and booster 0 is marked
        // owned on the same purchase.
        this.InAppPurchaser.OnPermanentBought += RemovePermanentItem;

        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt hasBoughtPermanent = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("tm_2x_permanent", -1);
        if (hasBoughtPermanent == 1)
        {
            RemovePermanentItem();
        }

        for (int i = 0; i < boosters.Length; i++)
        {
            boosters[i].HelpButton.OnShowHelp += this.ShowHelp;
            boosters[i].HelpButton.Index = i;
        }
    }

    void Update()
    {
        if (_helpIndex >= 0 && Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                CloseHelp();
            }
        }
    }
    #endregion

    #region Booster Manager
    /// <summary>
    /// Booster 0 is the permanent item: its buy button and labels are hidden and the done icon is
    /// shown.
    /// </summary>
    void RemovePermanentItem()
    {
        boosters[0].BuyButton.SetActive(false);
        boosters[0].DoneIcon.SetActive(true);
        for (int i = 0; i < boosters[0].Texts.Length; i++)
        {
            boosters[0].Texts[i].SetActive(false);
        }
    }
    public Booster GetBooster(int idx)
    {
        if (idx >= boosters.Length) { return null; }
        return boosters[idx];
    }
    public void SetBooster(int idx, string boosterName, string boosterDesc, BigInteger price, Sprite icon)
    {
        boosters[idx].SetBoosterName(boosterName);
        boosters[idx].SetBoosterDesc(boosterDesc);
        boosters[idx].SetPrice(price);
        boosters[idx].SetBoosterIcon(icon);
    }

    public void InitializeBoosterCoin()
    {
        ClickerManager clicker = ClickerManager.Instance;

        BigInteger passiveCPS = clicker.GetTotalPassiveCPS();

        // The floor is in thousandths like passive production, so a minimum of 5 becomes 5000.
        int minCPS = (int)clicker.BonusJamMinCPS;
        if (passiveCPS < (BigInteger)minCPS * 1000)
        {
            passiveCPS = (BigInteger)minCPS * 1000;
        }

        UIManager uiManager = UIManager.Instance;

        // Starts at 1 because booster 0 is the permanent item.
        for (int i = 1; i < boosters.Length; i++)
        {
            // Coins = production in thousandths × days × 86400 seconds × multiplier / 1000. The
            // multiplier is 2 if either the permanent item or the timed bonus is active, never 4.
            // Example: 5000 (5 per second), 1 day and multiplier 1 give 5000 × 86400 / 1000 =
            // 432000.
            BigInteger coinGets = passiveCPS * this.InAppPurchaser.OfflineProdDays[i] * 24 * 60 * 60 * ((uiManager.IapController.HasBoughtPermanent) ? 2 : ((clicker.TakoController.HasTakoBonus) ? 2 : 1)) / 1000;
            boosters[i].SetBoosterDesc("Mendapatkan coin sejumlah <color=#DFC136>" + NumberModifier.ModifyNumber(coinGets.ToString(), true) + "</color>");

            // The help text shows the per-second rate, so the same multiplier is applied without
            // the days and seconds.
            coinGets = passiveCPS * ((uiManager.IapController.HasBoughtPermanent) ? 2 : ((clicker.TakoController.HasTakoBonus) ? 2 : 1)) / 1000;
            boosters[i].HelpButton.SetText("Dapatkan setoran " + this.InAppPurchaser.OfflineProdDays[i] + " hari secara instant sekarang juga! Setoran yang didapat sejumlah " + this.InAppPurchaser.OfflineProdDays[i] + " Hari x 24 Jam x 60 Menit x 60 Detik x " + NumberModifier.ModifyNumber(coinGets.ToString(), true) + " + bonus 50%!");

            if (!boosters[i].Bonus50Icon.activeSelf)
            {
                boosters[i].Bonus50Icon.SetActive(true);
            }
        }
    }

    public void CloseHelp()
    {
        // IsShown is checked because the player may already have toggled that popup shut with its
        // own button.
        if (_helpIndex >= 0 && boosters[_helpIndex].HelpButton.IsShown)
        {
            boosters[_helpIndex].HelpButton.CloseHelpPanel();
        }

        _helpIndex = -1;
    }

    /// <summary>
    /// Opening a different popup closes the previous one first; reopening the same index keeps it
    /// recorded.
    /// </summary>
    private void ShowHelp(int index)
    {
        if (_helpIndex != index)
        {
            CloseHelp();
        }
        _helpIndex = index;
    }
    #endregion
}
