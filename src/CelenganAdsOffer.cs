/*
 * Shows a panel that offers a boosted THR in exchange for watching a rewarded ad, or grants the
 * boost directly when a stored flag hides ads. Start fills the texts, hooks the ad outcome events
 * and the THR end event, then deactivates the panel. CallAdsOffer later reopens the panel, or
 * skips straight to TapController.OnTapMax when no rewarded video is ready. Rejecting, accepting
 * without ads and each ad outcome handled here end with OnTapMax invoked, and the bonus label
 * follows the boost.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class CelenganAdsOffer : MonoBehaviour
{
    [SerializeField]
    private bool _hideAds;

    public TapCounterController TapController;
    public THRController thrController;
    public AdsManager adsManager;
    public Text bonusText;

    [Header("UI")]
    public Text contentText;
    public Text confirmButtonText;
    public Text confirmButtonSubText;
    public Text rejectButtonText;
    public Button cancelButton;

    public Image videoImage;

    [TextArea]
    [Header("Active Ads")]
    public string content;
    public string confirmText;
    public string rejectText;

    [TextArea]
    [Header("No Ads")]
    public string contentNoAds;
    public string confirmNoAdsText;
    public string rejectNoAdsText;

    private CanvasGroup _canvasGroup;

    private void Start() {
        _canvasGroup = GetComponent<CanvasGroup>();

        // The flag counts as set only when the stored value is exactly 1; any other value shows
        // ads.
        _hideAds = ObscuredPrefs.GetInt("tm_hide_admob") == 1;

        // The ad outcome handlers are attached only here, and only when ads are shown at startup.
        if (!_hideAds) {
            adsManager.OnAdsOfferFinished += OnAdsFinished;
            adsManager.OnAdsOfferSkipped += OnAdsSkipped;
            adsManager.OnAdsOfferFailed += OnAdsFailed;

            contentText.text = content;
            confirmButtonText.text = confirmText;
            confirmButtonSubText.text = ClickerManager.Instance.CheckTHRBoost();
            rejectButtonText.text = rejectText;
        }
        else {
            // Each no-ads string falls back to its ad counterpart when left empty in the
            // Inspector, so an unset no-ads text reuses the ad wording.
            contentText.text = !string.IsNullOrEmpty(contentNoAds) ? contentNoAds : content;
            confirmButtonText.text = !string.IsNullOrEmpty(confirmNoAdsText) ? confirmNoAdsText : confirmText;
            confirmButtonSubText.text = ClickerManager.Instance.CheckTHRBoost();
            rejectButtonText.text = !string.IsNullOrEmpty(rejectNoAdsText) ? rejectNoAdsText : rejectText;

            if (cancelButton) {
                cancelButton.gameObject.SetActive(!_hideAds);
            }
        }

        if (cancelButton) {
            cancelButton.gameObject.SetActive(!_hideAds);
        }

        if (videoImage) {
            videoImage.gameObject.SetActive(!_hideAds);
        }

        bonusText.gameObject.SetActive(false);
        thrController.OnBoostedTHREnded += () => bonusText.gameObject.SetActive(false);

        // The CanvasGroup is forced visible and clickable here, so showing the panel later needs
        // only SetActive.
        _canvasGroup.alpha = 1;
        _canvasGroup.interactable = true;
        _canvasGroup.blocksRaycasts = true;

        // The panel must start active for Start to run; it hides itself once set up and waits for
        // CallAdsOffer.
        gameObject.SetActive(false);
    }

    public void AccepOffer() {
        // With ads hidden, the reward is granted at once through OnAdsFinished, which boosts THR
        // and invokes OnTapMax before the panel closes.
        if (_hideAds) {
            bonusText.gameObject.SetActive(true);
            OnAdsFinished();
            CloseAdsOffer();
            return;
        }

        adsManager.ShowAdsTHRBoosted();

        // The bonus text shows as soon as the ad is requested, before its outcome is known.
        // OnBoostedTHREnded, or a skipped or failed ad, hides it again.
        bonusText.gameObject.SetActive(true);

        CloseAdsOffer();
    }

    public void RejectOffer() {
        TapController.OnTapMax.Invoke();
        CloseAdsOffer();
    }

    public void CallAdsOffer() {
        // The flag is reread on every offer, so the no-ads texts are reapplied here rather than
        // relying on what Start set.
        _hideAds = ObscuredPrefs.GetInt("tm_hide_admob", 0) == 1;

        if (cancelButton) {
            cancelButton.gameObject.SetActive(!_hideAds);
        }

        if (_hideAds) {
            contentText.text = !string.IsNullOrEmpty(contentNoAds) ? contentNoAds : content;
            confirmButtonText.text = !string.IsNullOrEmpty(confirmNoAdsText) ? confirmNoAdsText : confirmText;
            confirmButtonSubText.text = ClickerManager.Instance.CheckTHRBoost();
            rejectButtonText.text = !string.IsNullOrEmpty(rejectNoAdsText) ? rejectNoAdsText : rejectText;

            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);
            }

            return;
        }

        // With ads on, the panel opens only if a rewarded video is ready; otherwise the offer is
        // skipped and OnTapMax fires as it would on a rejection.
        if (adsManager.CheckTakoReady("rewardedVideo")) {
            confirmButtonSubText.text = ClickerManager.Instance.CheckTHRBoost();
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);
            }
        }
        else {
            TapController.OnTapMax.Invoke();
        }
    }

    public void CloseAdsOffer() {
        if (gameObject.activeSelf) {
            gameObject.SetActive(false);
        }
    }

    private void OnAdsFinished() {
        Debug.Log("Ads Finished");
        // A finished ad is the only ad outcome that grants the boost; all three outcomes continue
        // with OnTapMax.
        thrController.SetBoostedTHR();
        TapController.OnTapMax.Invoke();
    }

    private void OnAdsFailed() {
        bonusText.gameObject.SetActive(false);
        TapController.OnTapMax.Invoke();
    }

    private void OnAdsSkipped() {
        bonusText.gameObject.SetActive(false);
        TapController.OnTapMax.Invoke();
    }
}
