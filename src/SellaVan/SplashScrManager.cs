/*
 * Runs the splash screen. It records analytics, sets up Google Play Games and signs the user in
 * when the stored preferences allow it. It also sends the Google ID token to the Onyx backend,
 * then checks the app version before loading the main menu. Start schedules Initialize, which
 * either authenticates or goes straight to CheckVersion, and the auth continuation also ends in
 * CheckVersion. VersionManager answers through OnVersionCheckDone, which loads the menu or shows
 * the update or no-connection popup. Login state persists across launches in the PlayerPrefs keys
 * firstrun, skiplogin, autologin, needsignout and tokenkey.
 */
namespace SellaVan
{
    using UnityEngine;
    using UnityEngine.Analytics;
    using UnityEngine.SceneManagement;
    using System;
    using System.Collections.Generic;

    using Renvetra.Onyx.Unity;
    using Renvetra.Onyx.Core.Messages.Responses;

    public class SplashScrManager : MonoBehaviour
    {
        #region Inspector Variables
        public GameObject LoadingImage;
        public GameObject LoadingText;

        public GameObject PopupNoConnection;
        public GameObject PopupNeedUpdate;

        public GoogleAnalyticsV4 GoogleAnalytics;
        public VersionManager VerChecker;

        public string MainMenuScene = "MainMenu";

        public string AmazonAppId;
        public string AmplitudeKey;
        #endregion

        #region Local Variables
        private string _onyxKey = "YOUR_ONYX_GAME_KEY";
        #endregion

        #region Unity Method

        void Awake()
        {
            // GameAnalytics is initialized in Awake so that it is ready before Start sends the
            // first-run design event.
            GameAnalyticsSDK.GameAnalytics.Initialize();
        }
        void Start()
        {
            // PlayerPrefs returns 0 for a missing key, so firstRun is true only until the key is
            // written below.
            bool firstRun = PlayerPrefs.GetInt("firstrun", 0) == 0;

            if (VerChecker == null) {
                Debug.LogError ("Please set VersionChecker on " + name);
            } else {
                // VerChecker must be assigned before Start, because this subscription is the only
                // way a version result reaches OnVersionCheckDone.
                VerChecker.OnVersionCheckDone += OnVersionCheckDone;
            }

            // Both popups must be assigned, since this and every later step use them without null
            // checks.
            PopupNeedUpdate.SetActive (false);
            PopupNoConnection.SetActive (false);

            if (firstRun) {
                PlayerPrefs.SetInt ("firstrun", 1);
                SendPlainData ("SplashScreenFirstRun", "First Run");
            }

            // Invoke finds Initialize by its name string, so renaming that method silently stops
            // the splash flow.
            Invoke ("Initialize", 0.5f);
        }
        #endregion

        #region Analysis
        /// <summary>
        /// Sends one event to three services: Unity Analytics with no parameters, GameAnalytics as
        /// a design event with value 1, and Google Analytics with the given category and the event
        /// name as action. GoogleAnalytics must be assigned.
        /// </summary>
        public void SendPlainData(string eventName, string eventCategory)
        {
            Analytics.CustomEvent (eventName, new Dictionary<string, object>() {
            });
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, 1);
            GoogleAnalytics.LogEvent (new EventHitBuilder()
                .SetEventCategory(eventCategory)
                .SetEventAction(eventName)
            );
        }
        #endregion

        #region Login
        private void Initialize()
        {
            GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder ()
                .EnableSavedGames ()
                .Build ();
            // InitializeInstance must come before Activate, which makes Play Games the
            // Social.Active platform, so the later Social.localUser.Authenticate call goes through
            // Google Play Games.
            GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
            GooglePlayGames.PlayGamesPlatform.Activate();
            GooglePlayGames.OurUtils.PlayGamesHelperObject.CreateObject ();

            _skipLogin = PlayerPrefs.GetInt ("skiplogin", 0) == 1;
            _autoLogin = PlayerPrefs.GetInt ("autologin", 0) == 1;
            // The flag is true while the key is still 0, so the sign-out runs once per install and
            // the key is then set to 1.
            bool needsignout = PlayerPrefs.GetInt ("needsignout", 0) == 0;
            if (needsignout) {
                GooglePlayGames.PlayGamesPlatform.Instance.SignOut ();
                PlayerPrefs.SetInt ("needsignout", 1);
            }
            // Case table: autologin 1 always signs in. Autologin 0 with skiplogin 0, as on a fresh
            // install, asks once. Autologin 0 with skiplogin 1, which is set after a refused first
            // sign-in, skips straight to the version check.
            if (_autoLogin || !_skipLogin) {
                Social.localUser.Authenticate((success) => {
                    _authResult = success;
                    GooglePlayGames.OurUtils.PlayGamesHelperObject.RunOnGameThread (() => {
                        OnAuthCompleteInternal ();
                    });
                });
            } else {
                CheckVersion ();
            }
        }

        private bool _authResult;
        private bool _skipLogin;
        private bool _autoLogin;

        // when authentication completes
        private void OnAuthCompleteInternal()
        {
            bool success = _authResult;
            if (success) {
                // Login events are sent only for a sign-in the user was asked for; an automatic
                // one stays silent.
                if (!_autoLogin) {
                    SendPlainData ("SplashScreenLoginAccepted", "First Run");
                }
                PlayerPrefs.SetInt ("autologin", 1);
                PlayerPrefs.SetInt ("skiplogin", 0);
            } else {
                // A failed automatic sign-in keeps autologin at 1, so the next launch tries again
                // instead of recording a skip.
                if (!_autoLogin) {
                    PlayerPrefs.SetInt ("skiplogin", 1);
                    SendPlainData ("SplashScreenLoginFailed", "First Run");
                }
            }
            GooglePlayGames.OurUtils.PlayGamesHelperObject.RunOnGameThread (() => {
                GetToken ();
            });
            OnAuthComplete (success);

            // The version check runs whatever the sign-in result, so a failed login does not stop
            // the splash flow.
            CheckVersion ();
        }

        private string _token;

        public void GetToken()
        {
            // tokenkey becomes 1 only in OnSuccessRequest, so the token is fetched and sent again
            // on each launch until the backend accepts it.
            bool hasToken = PlayerPrefs.GetInt("tokenkey", 0) == 1;
            if (!hasToken)
            {
                string userToken = GooglePlayGames.PlayGamesPlatform.Instance.GetIdToken ();
                if (!string.IsNullOrEmpty (userToken)) {
                    Debug.Log ("User Token retrieved.");
                    _token = userToken;
                    GooglePlayGames.OurUtils.PlayGamesHelperObject.RunOnGameThread(() => {
                        SendTokenToServer ();
                    });
                } else {
                    Debug.Log ("Token id is null.");
                    GameAnalyticsSDK.GameAnalytics.NewErrorEvent (GameAnalyticsSDK.GAErrorSeverity.Info, "[Onyx-custom-notification]: Failed to send token data because Goole token ID is null");
                }
            }
        }

        private void SendTokenToServer()
        {
            OnyxManager.Instance.Init("5", _onyxKey);
            // Without a reply or on a refusal, the token is sent again on the next launch.
            OnyxManager.Instance.User.AuthByGoogle(_token, result => { if (result.IsSuccess) OnSuccessRequest(result); });
        }

        public void OnSuccessRequest(ServerResponseMessage result)
        {
            string message = "[Onyx-custom-notification]: Success sending google token, auto retrieve token will be disabled.";
            Debug.Log(message);
            GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Info, message);
            Debug.Log("OnRegByFbDone: " + result.IsSuccess + " - " + result.ErrorCode);
            PlayerPrefs.SetInt("tokenkey", 1);
        }
        #endregion

        #region Handling Version
        public void CheckVersion()
        {
            // Both popups are hidden before each check, so calling this again after a failure
            // starts from a clear screen.
            PopupNeedUpdate.SetActive (false);
            PopupNoConnection.SetActive (false);

            VerChecker.CheckVersion ();
        }

        public void OnVersionCheckDone(bool success, VersionManager.VersionErrorType error)
        {
            if (success) {
                GoToMainMenu ();
            } else {
                switch (error) 
                {
                    case VersionManager.VersionErrorType.NeedUpdate:
                        OpenUpdatePanel ();
                        break;
                    case VersionManager.VersionErrorType.ConnectionError:
                        OpenConnectionPanel ();
                        break;
                    // A version-server error does not block: the game continues to the main menu.
                    // Any other error value leaves the splash showing with no popup.
                    case VersionManager.VersionErrorType.VersionServerError:
                        GoToMainMenu ();
                        break;
                    default:
                        break;
                }
            }
        }

        public void OpenUpdatePanel()
        {
            PopupNeedUpdate.SetActive (true);
        }

        public void OpenConnectionPanel()
        {
            PopupNoConnection.SetActive (true);
        }

        /// <summary>
        /// Both popups are cleared before the update is handed to VerChecker, so neither stays
        /// visible if control returns to this scene.
        /// </summary>
        public void DoUpdateVersion()
        {
            PopupNeedUpdate.SetActive (false);
            PopupNoConnection.SetActive (false);
            VerChecker.UpdateGame ();
        }
        #endregion

        #region Callback On Some Event

        public virtual void OnAuthComplete(bool success)
        {
        }

        public virtual void GoToMainMenu()
        {
            // The cloud data override runs before the scene load, while the game is still on the
            // splash scene.
            if (PlayServiceController.IsHasSaveToLoad) {
                PlayServiceController.OverrideDataWithCloud ();
            }

            PopupNeedUpdate.SetActive (false);
            PopupNoConnection.SetActive (false);
            // Load Main Menu here
            SceneManager.LoadScene(MainMenuScene);
        }

        #endregion
    }
}
