using System;
using UnityEngine;
using ScottGarland;

/// <summary>
/// The day-2 bonus and the rate prompt that StatisticManager opens after 24 hours of play. The
/// bonus is claimed once (tm_has_bonus_day2); "later" asks again on a later day (tm_last_rate,
/// days since 1990-01-01); rating stops the prompt for good (tm_has_rate).
/// </summary>
public class RateUsManager : MonoBehaviour
{
    public string RateUrl = "market://details?id=com.example.angkot";
    /// <summary>
    /// Days of passive income paid, counted like the booster packs: at least BonusJamMinCPS coins
    /// a second, doubled with the 2x, plus 50%.
    /// </summary>
    public int BonusDay2Days = 1;
    [TextArea(1, 3)]
    public string BonusDay2Wording = "Terima kasih sudah kembali bermain di hari kedua! Berikut hadiah pendapatan untuk terminalmu";

    /// <summary>
    /// The rate panel's rate button.
    /// </summary>
    public void RateNow()
    {
        PlayerPrefs.SetInt("tm_has_rate", 1);
        UIManager.Instance.ShowRateUs(false);
        Application.OpenURL(RateUrl);
    }

    public void RateLater()
    {
        PlayerPrefs.SetInt("tm_last_rate", (DateTime.UtcNow - new DateTime(1990, 1, 1)).Days);
        UIManager.Instance.ShowRateUs(false);
    }

    public void AcceptBonus()
    {
        UIManager.Instance.ShowBonusDay2(false);
        if (PlayerPrefs.GetInt("tm_has_bonus_day2", 0) == 1)
        {
            return;
        }
        PlayerPrefs.SetInt("tm_has_bonus_day2", 1);

        ClickerManager clicker = ClickerManager.Instance;
        BigInteger coinValue = clicker.GetTotalPassiveCPS();
        if (coinValue < clicker.BonusJamMinCPS * 1000)
        {
            coinValue = clicker.BonusJamMinCPS * 1000;
        }
        coinValue = coinValue * BonusDay2Days * 24 * 60 * 60 * (UIManager.Instance.IapController.HasBoughtPermanent || clicker.TakoController.HasTakoBonus ? 2 : 1);
        coinValue = coinValue + (coinValue / 2);
        clicker.AddIncome(coinValue);

        UIManager.Instance.NotificationController.ShowLaporanKeuangan(BonusDay2Wording, (coinValue / 1000).ToString());
    }
}
