/*
 * Drives the main menu: Play loads the game scene, and the Google Play button either opens a
 * submenu of leaderboard, achievement and logout buttons or starts sign-in when the local user is
 * not yet authenticated. Awake warns about any unassigned inspector reference. Start wires each
 * assigned button and hides the submenu, and every use is null-guarded, so a missing reference
 * only disables that one feature. A successful sign-in here writes the same autologin and
 * skiplogin PlayerPrefs keys that the splash screen reads, so the next launch signs in
 * automatically.
 */
namespace SellaVan
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.SceneManagement;

    public class MainMenuManager : MonoBehaviour 
    {
        public Button PlayButton;
        public Button GooglePlayButton;
        public GameObject GooglePlayMenu;
        public Button LeaderboardButton;
        public Button AchievementButton;
        public Button LogoutButton;

        public string GameSceneName = "Game";

	    void Awake()
	    {
            if (PlayButton == null) {
                Debug.LogWarning("MainMenuManager - PlayButton variable is not assigned");
            }
            if (GooglePlayButton == null) {
                Debug.LogWarning("MainMenuManager - GooglePlayButton variable is not assigned");
            }
            if (GooglePlayMenu == null) {
                Debug.LogWarning("MainMenuManager - GooglePlayMenu variable is not assigned");
            }
            if (LeaderboardButton == null) {
                Debug.LogWarning("MainMenuManager - LeaderboardButton variable is not assigned");
            }
            if (AchievementButton == null) {
                Debug.LogWarning("MainMenuManager - AchievementButton variable is not assigned");
            }
            if (LogoutButton == null) {
                Debug.LogWarning("MainMenuManager - LogoutButton variable is not assigned");
            }
	    }

	    // Use this for initialization
	    void Start () 
        {
            // initialize GPG
            GooglePlayGames.OurUtils.PlayGamesHelperObject.CreateObject ();

            if (PlayButton != null) {
                PlayButton.onClick.AddListener(OnPlayButtonClicked);
            }
            if (GooglePlayButton != null) {
                GooglePlayButton.onClick.AddListener(OnGPGButtonClicked);
            }
            // The submenu starts hidden and is shown only from OnGPGButtonClicked, once the user
            // is already authenticated.
            if (GooglePlayMenu != null) {
                GooglePlayMenu.SetActive(false);
            }
            if (LeaderboardButton != null) {
                LeaderboardButton.onClick.AddListener(OnLeaderboardClicked);
            }
            if (AchievementButton != null) {
                AchievementButton.onClick.AddListener(OnAchievementClicked);
            }
            if (LogoutButton != null) {
                LogoutButton.onClick.AddListener(OnLogoutClicked);
            }
            if (GooglePlayMenu != null) {
                GooglePlayMenu.SetActive(false);
            }
	    }
	
	    // Update is called once per frame
	    void Update () 
        {
	
	    }

        #region Button Event Handler

        private void OnPlayButtonClicked()
        {
            // GameSceneName must match a scene included in the build, or the load fails.
            SceneManager.LoadScene(GameSceneName);
        }

        /// <summary>
        /// Carries the sign-in result from the Authenticate callback to OnAuthCompleteInternal,
        /// which reads it after the hop to the game thread.
        /// </summary>
        private bool _authResult;
        private void OnGPGButtonClicked()
        {
            // When the user is signed out, the first click only signs in: the auth path never
            // activates the submenu, so it opens on the next click.
            if (Social.localUser.authenticated) {
                if (GooglePlayMenu != null) {
                    GooglePlayMenu.SetActive(true);
                }
            } else {
                Social.localUser.Authenticate((success) => {
                    _authResult = success;
                    // The callback is re-posted through the Play Games helper so that PlayerPrefs
                    // and the overridable hook run on Unity's main thread. The helper object it
                    // relies on is created in Start.
                    GooglePlayGames.OurUtils.PlayGamesHelperObject.RunOnGameThread (() => {
                        OnAuthCompleteInternal ();
                    });
                });
            }
        }

        // when authentication completes
        private void OnAuthCompleteInternal()
        {
            bool success = _authResult;
            if (success) {
                // A failed sign-in leaves both keys untouched here, unlike the splash screen,
                // which sets skiplogin after a refused manual sign-in.
                PlayerPrefs.SetInt ("autologin", 1);
                PlayerPrefs.SetInt ("skiplogin", 0);
            }
            OnAuthComplete (success);
        }

        private void OnLeaderboardClicked()
        {
            Social.ShowLeaderboardUI();
        }

        private void OnAchievementClicked()
        {
            Social.ShowAchievementsUI();
        }

        private void OnLogoutClicked()
        {
        }

        #endregion

        #region Callback On Some Event

        /// <summary>
        /// Empty hook that receives the sign-in result after the preferences are written;
        /// subclasses override it to react.
        /// </summary>
        public virtual void OnAuthComplete(bool success)
        {
        }

        // when the sign out completes
        public virtual void OnLogoutComplete()
        {
        }
        
        #endregion
    }
}
