using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's notification popup: plain messages, the financial report (laporan keuangan) of a
/// payout and the offline earnings, which offer a video ad that pays the offline amount again.
/// A notification asked for while another is open waits until that one closes.
/// </summary>
public class NotifController : MonoBehaviour
{
    public GameObject NotifPanel;
    public Text TitleText;
    public Text NotifText;
    public Text AmountText;
    public Button AdsButton;
    public UnityAction<bool> OnOpenNotif = (bool value) => { };

    private readonly Queue<UnityAction> _waiting = new Queue<UnityAction>();
    private bool _isOfflineOffer;

    /// <summary>
    /// An empty amount hides the amount line. With isOfflineOffer the ad button shows when an ad
    /// is ready, and closing without it declines the offline ad offer.
    /// </summary>
    public void ShowNotif(string title, string text, string amount, bool isOfflineOffer)
    {
        if (NotifPanel.activeSelf)
        {
            _waiting.Enqueue(() => ShowNotif(title, text, amount, isOfflineOffer));
            return;
        }

        TitleText.text = title;
        NotifText.text = text;
        AmountText.gameObject.SetActive(!string.IsNullOrEmpty(amount));
        if (!string.IsNullOrEmpty(amount))
        {
            AmountText.text = NumberModifier.ModifyNumber(amount, true);
        }

        _isOfflineOffer = isOfflineOffer;
        AdsButton.gameObject.SetActive(isOfflineOffer && UIManager.Instance.AdsController.IsAdReady());

        SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.Notification);
        ShowNotif(true);
    }

    /// <summary>
    /// Closing an offline notification (button or Escape) declines its ad offer, then the next
    /// waiting notification shows.
    /// </summary>
    public void ShowNotif(bool value)
    {
        NotifPanel.SetActive(value);

        OnOpenNotif.Invoke(value);

        if (!value)
        {
            if (_isOfflineOffer)
            {
                _isOfflineOffer = false;
                ClickerManager.Instance.DisableOfflineAdsOffer();
            }
            if (_waiting.Count > 0)
            {
                _waiting.Dequeue().Invoke();
            }
        }
    }

    public void ShowOfflineProdNotif(string coinValue)
    {
        ShowNotif("Setoran Offline", "Selama juragan pergi, terminalmu tetap bekerja dan mendapatkan setoran sebesar:", coinValue, true);
    }

    public void ShowLaporanKeuangan(string wording, string amount)
    {
        ShowNotif("Laporan Keuangan", wording, amount, false);
    }

    /// <summary>
    /// The ad button, which also shows the bonus video (AdsManager.ShowBonusVideo): closes the
    /// notification keeping the offline offer, so the video's finish pays the offline amount again
    /// (ClickerManager.BonusVideoGet).
    /// </summary>
    public void AcceptOfflineAds()
    {
        _isOfflineOffer = false;
        ShowNotif(false);
    }
}
