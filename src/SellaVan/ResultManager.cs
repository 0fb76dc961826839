/*
 * Shows the finished run's score and offers two exits: Retry reloads the game scene and Main Menu
 * loads the menu scene, both by the names set in the inspector. Each UI reference is optional and
 * is skipped when unassigned.
 */
namespace SellaVan
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.SceneManagement;

    public class ResultManager : MonoBehaviour
    {
        public Text Score;
        public Button RetryButton;
        public Button MainMenuButton;

        public string MainMenuSceneName = "MainMenu";
        public string GameSceneName = "Game";

        // Use this for initialization
        void Start()
        {
            GooglePlayGames.OurUtils.PlayGamesHelperObject.CreateObject ();
            if (RetryButton != null)
            {
                RetryButton.onClick.AddListener(OnRetryClicked);
            }
            if (MainMenuButton != null)
            {
                MainMenuButton.onClick.AddListener(OnMainMenuClicked);
            }
            if (Score != null)
            {
                // Concatenating with an empty string converts GameData.Score to its text form.
                Score.text = string.Empty + GameData.Score;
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
    }
}
