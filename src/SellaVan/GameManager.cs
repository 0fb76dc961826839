/*
 * Runs the shared game-flow UI and end-of-game handling. Awake wires the pause, retry and
 * main-menu buttons and hides the pause menu. FinishGame reports the score to the social
 * leaderboard when the player is signed in, then loads the result scene. Speed-hack detection runs
 * only while a handler is assigned to OnSpeedHackDetected. Start creates the Play Games helper
 * object that FinishGame uses to bring the score callback back to the game thread.
 */
using System;
using CodeStage.AntiCheat.Detectors;
using SellaVan.Util;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

namespace SellaVan
{
    public class GameManager : MonoBehaviour
    {
        #region Public Variables
        public string GameSceneName     = "Game";
        public string ResultSceneName   = "Result";
        public string MainMenuSceneName = "MainMenu";

        public string DefaultLeaderboard = "YOUR_LEADERBOARD_ID";

        public Button PauseButton;
        public GameObject PauseMenu;

        public Button RetryButton;
        public Button MainMenuButton;

        public Action<bool> OnScoreSubmitted;
        #endregion

        #region Public HackDetection
        /// <summary>
        /// Assigning the first non-null handler starts detection and setting null stops it;
        /// replacing one non-null handler with another only updates the stored delegate, which
        /// OnSpeedHackDetectedInternal reads at detection time.
        /// </summary>
        public Action OnSpeedHackDetected
        {
            get
            {
                return _onSpeedHackDetected;
            }
            set
            {
                if (_onSpeedHackDetected == null && value != null)
                {
                    SpeedHackDetector.StartDetection(OnSpeedHackDetectedInternal);
                }
                else if (_onSpeedHackDetected != null && value == null)
                {
                    SpeedHackDetector.StopDetection();
                }
                _onSpeedHackDetected = value;
            }
        }
        #endregion

        #region Private Variables
        private Action _onSpeedHackDetected;
        /// <summary>
        /// Holds the leaderboard result between the report callback and its game-thread follow-up.
        /// </summary>
        private bool _isScoreSubmitSuccessTemp;
        #endregion

        #region Unity Function
        // Use this for initialization
        void Awake()
        {
            if (PauseButton != null)
            {
                PauseButton.onClick.AddListener(OnPauseClicked);
            }

            if (RetryButton != null)
            {
                RetryButton.onClick.AddListener(OnRetryClicked);
            }

            if (MainMenuButton != null)
            {
                MainMenuButton.onClick.AddListener(OnMainMenuClicked);
            }

            if (PauseMenu != null)
            {
                PauseMenu.SetActive(false);
            }
        }

        void Start()
        {
            PlayGamesHelperObject.CreateObject();
        }
        #endregion

        #region Private Functions
        private void OnSpeedHackDetectedInternal()
        {
            if (_onSpeedHackDetected != null)
            {
                _onSpeedHackDetected();
            }
        }

        private void OnPauseClicked()
        {
            if (PauseMenu != null)
            {
                PauseMenu.SetActive(true);
            }
        }

        private void OnRetryClicked()
        {
            SceneManager.LoadScene(GameSceneName);
        }

        private void OnMainMenuClicked()
        {
            SceneManager.LoadScene(MainMenuSceneName);
        }
        #endregion

        #region Public Functions
        public void FinishGame()
        {
            // Without a score, -1 is what gets reported to the leaderboard when the player is
            // signed in.
            FinishGame(-1);
        }

        public void FinishGame(long score)
        {
            Debug.Log("Finish game");

            // When signed in, the result scene loads only after the report callback arrives,
            // whether or not it succeeded; when signed out, it loads at once and OnScoreSubmitted
            // is not raised.
            if (Social.localUser.authenticated)
            {
                // Post score
                Social.ReportScore(score, DefaultLeaderboard, success =>
                {
                    _isScoreSubmitSuccessTemp = success;
                    // RunOnGameThread queues the follow-up onto Unity's main thread, where
                    // listeners and scene loading must run.
                    PlayGamesHelperObject.RunOnGameThread(OnScoreSubmittedInternal);
                });
            }
            else
            {
                GoToResultScreen();
            }
        }

        private void OnScoreSubmittedInternal()
        {
            if (OnScoreSubmitted != null)
            {
                OnScoreSubmitted(_isScoreSubmitSuccessTemp);
            }
            GoToResultScreen();
        }

        private void GoToResultScreen()
        {
            Debug.Log("Goto result");
            SceneManager.LoadScene(ResultSceneName);
        }
        #endregion
    }
}
