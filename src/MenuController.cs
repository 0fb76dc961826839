/*
 * Drives the main menu: it restores and toggles a saved mute setting, opens and closes the credit,
 * voucher and statistic panels, and passes cloud save and load requests to PlayServiceController.
 * The board, achievement and cloud buttons are shown only after login checks pass, and the login
 * button is shown in their place otherwise. Login state comes from three places: the Facebook
 * manager's init event, the Onyx controller's success and failure events, and a polling coroutine
 * started in Start. Cloud results come back through PlayServiceController events subscribed in
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour {
    /// <summary>
    /// Hooks raised when the matching panel opens; each starts as an empty lambda, so invoking it
    /// needs no null check.
    /// </summary>
    public UnityAction OnStatisticOpened = () => { },
        OnCreditOpened = () => { },
        OnVoucherOpened = () => { },
        OnGoogleLogin = () => { };
    public PlayServiceController PlayServiceController;

    public GameObject creditPanel,
        voucherPanel,
        statisticPanel;
    public GameObject loginButton,
        boardButton,
        achievementButton,
        cloudSaveButton,
        cloudLoadButton;

    public string ContactUsLink = "http://m.me/samplegamepage";

    public Image SoundIcon;
    public Sprite[] SoundIcons;
    public float LoginTimeOut = 5;
    public bool SoundIsMuted;

    float _waitingTime;

    void Start() {
        SoundIsMuted = false;
        // A stored 1 means muted. The default 0 leaves sound on for a first run, which matches
        // what PlaySound writes.
        if (PlayerPrefs.GetInt("save_sound", 0) == 1) {
            SoundIsMuted = true;
        }
        ChangeSoundIcon();

        // CheckAuthentication runs before the Facebook subscription and the polling coroutine. If
        // Facebook is already logged in, the buttons reflect the current Onyx state right away.
        CheckAuthentication();
        FbManager.Instance.OnFacebookInitDone += CheckFacebook;
        PlayServiceController.OnCloudSaveSaved += OnCloudSaveSaved;
        PlayServiceController.OnCloudSaveLoaded += OnCloudSaveLoaded;

        StartCoroutine(CheckLoginStatus());
    }

    private void Update() {
        _waitingTime += Time.deltaTime;
    }

    public void CheckFacebook() {
        // It unsubscribes itself, so the init event triggers it at most once. It can still be
        // reached again through CheckFacebookBool.
        FbManager.Instance.OnFacebookInitDone -= CheckFacebook;

        if (FbManager.Instance.IsFbLoggedIn) {
            Debug.Log("Facebook Logged in!!");
            // The coroutine is started by its string name, so the method must keep the name
            // CheckOnyx.
            StartCoroutine("CheckOnyx");
        }
    }

    public IEnumerator CheckLoginStatus() {
        // Polls once a second until both Facebook and Social.localUser report logged in. Both are
        // true when the loop exits, so the call below always passes true.
        while (!FbManager.Instance.IsFbLoggedIn || !Social.localUser.authenticated) {
            yield return new WaitForSeconds(1);
        }
        
        ActivateSocialButtons(FbManager.Instance.IsFbLoggedIn && Social.localUser.authenticated);
    }

    public IEnumerator CheckOnyx() {
        // Checks the Onyx user once a second. After the loop the buttons are enabled with the
        // now-true status.
        while (!OnyxController.Instance.Onyx.User.IsAuthenticated) {
            Debug.Log("Wait for Onyx...");
            yield return new WaitForSeconds(1);
        }

        ActivateSocialButtons(OnyxController.Instance.Onyx.User.IsAuthenticated);

        Debug.Log("FB Login: " + FbManager.Instance.IsFbLoggedIn);
        Debug.Log("Onyx Login: " + OnyxController.Instance.Onyx.User.IsAuthenticated);
    }

    public void CheckFacebookBool(bool status) {
        if (status) {
            CheckFacebook();
        }
    }

    /// <summary>
    /// The board, achievement and cloud buttons follow value while the login button takes the
    /// opposite, so one of the two groups is visible at a time.
    /// </summary>
    public void ActivateSocialButtons(bool value) {
        boardButton.SetActive(value);
        achievementButton.SetActive(value);
        cloudSaveButton.SetActive(value);
        cloudLoadButton.SetActive(value);
        loginButton.SetActive(!value);
    }

    public void CheckAuthentication() {
        // An Onyx login success goes straight into CheckFacebook. A failure hides the social
        // buttons and shows the login button.
        OnyxController.Instance.OnLoginOnyxSuccessed += () => { CheckFacebookBool(true); };
        OnyxController.Instance.OnLoginOnyxFailed += response => { ActivateSocialButtons(false); };
        if (FbManager.Instance.IsFbLoggedIn) {
            ActivateSocialButtons(OnyxController.Instance.Onyx.User.IsAuthenticated);
        }
    }

    public void ShowCredit(bool value) {
        // The analytics call comes before the value check, so it is sent on both open and close.
        MyAnalytics.Instance.SendOneTimePlainData("CreditFirst", "First Run");

        creditPanel.SetActive(value);
        if (value) {
            OnCreditOpened();
        }
        UIManager.Instance.IsUiOpened = value;
    }

    public void ShowKuponAlfamart() {
        // If a Kupon is already held, the use view is shown. Otherwise the redeem status is
        // checked first and then the get view is shown.
        if (KuponController.Instance.Kupon.HasKupon) {
            UIManager.Instance.ShowZentevikUse(true);
        }
        else {
            KuponController.Instance.CheckHasRedeem();
            UIManager.Instance.ShowZentevikGet(true);
        }
    }

    public void ShowVoucher(bool value) {
        voucherPanel.SetActive(value);
        if (value) {
            OnVoucherOpened();
        }
        UIManager.Instance.IsUiOpened = value;
    }

    public void PlaySound() {
        SoundIsMuted = !SoundIsMuted;
        // The toggled state is written back as 1 for muted and 0 for unmuted, the same encoding
        // Start reads.
        PlayerPrefs.SetInt("save_sound", !SoundIsMuted ? 0 : 1);
        SoundEffectManager.Instance.MuteAudio(SoundIsMuted);
        ChangeSoundIcon();
    }

    public void ChangeSoundIcon() {
        if (SoundIsMuted) {
            // SoundIcons needs at least two sprites: index 1 for muted and index 0 for sound on.
            SoundIcon.sprite = SoundIcons[1];
        }
        else {
            SoundIcon.sprite = SoundIcons[0];
        }
    }

    public void ShowStatistic(bool value) {
        statisticPanel.SetActive(value);
        if (value) {
            OnStatisticOpened();
        }
        UIManager.Instance.IsUiOpened = value;
    }

    public void ContactUs() {
        MyAnalytics.Instance.SendOneTimePlainData("ContactUsFirst", "First Run");

        Application.OpenURL(ContactUsLink);
    }

    public void ShowNews() {
        UIManager.Instance.NewsController.DisplayNews();
    }

    public void ShowAnnouncement() {
        UIManager.Instance.NewsController.DisplayAnnouncement();
    }

    public void CloudSave() {
        MyAnalytics.Instance.SendOneTimePlainData("CloudSaveStart", "First Run");

        // Save buttons are disabled before the request is sent. The outcome arrives later in
        // OnCloudSaveSaved, which Start subscribes.
        UIManager.Instance.EnableSaveButtons(false);
        PlayServiceController.SaveGameOnCloud();
    }

    public void CloudLoad() {
        MyAnalytics.Instance.SendOneTimePlainData("CloudLoadStart", "First Run");

        UIManager.Instance.EnableLoadButtons(false);
        PlayServiceController.LoadGameOnCloud();
    }

    void OnCloudSaveSaved(bool success) {
        // The save/load panel is hidden on both outcomes. Success and failure each send their own
        // analytics event and show their own notification.
        UIManager.Instance.ShowSaveLoadPanel(false);
        if (success) {
            MyAnalytics.Instance.SendOneTimePlainData("CloudSaveSuccess", "First Run");

            UIManager.Instance.NotificationController.ShowNotif("Save Game", "Juragan berhasil melakukan save game!", string.Empty, false);
        }
        else {
            MyAnalytics.Instance.SendOneTimePlainData("CloudSaveFailed", "First Run");

            UIManager.Instance.NotificationController.ShowNotif(
                "Save Game", "Gagal melakukan save game. Pastikan juragan terhubung dengan internet atau sudah login Google ya.", string.Empty, false);
        }
    }

    void OnCloudSaveLoaded(bool success) {
        UIManager.Instance.ShowSaveLoadPanel(false);
        if (success) {
            MyAnalytics.Instance.SendOneTimePlainData("CloudLoadSuccess", "First Run");

            // A successful load shows a dedicated panel instead of a notification.
            UIManager.Instance.ShowLoadSuccessPanel(true);
        }
        else {
            MyAnalytics.Instance.SendOneTimePlainData("CloudLoadFailed", "First Run");

            UIManager.Instance.NotificationController.ShowNotif(
                "Load Game",
                "Gagal melakukan load game. Pastikan juragan terhubung dengan internet atau sudah login Google ya.", string.Empty, false);
        }
    }

    public void ReloadGame() {
        // Reloads the scene at build index 0.
        SceneManager.LoadScene(0);
    }

    public void ReloadGameFromCloudLoad() {
        // Auto-save is switched on before the scene reloads.
        PlayServiceController.ActiveAutoSave();
        ReloadGame();
    }
}
