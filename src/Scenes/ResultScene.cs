using SellaVan;
using UnityEngine;

public static partial class GameScenes
{
    /// <summary>
    /// The result screen: the score of the last Onet game, retry (Onet) and the main menu.
    /// </summary>
    static void BuildResult()
    {
        GameObject canvas = Ui.Node("Canvas", null, typeof(Canvas));
        Ui.Label("Title", canvas, "Skor Kamu");
        ResultManager result = new GameObject("ResultManager").AddComponent<ResultManager>();
        result.GameSceneName = "Onet";
        result.Score = Ui.Label("Score", canvas, "0");
        result.RetryButton = Ui.Button("Retry", canvas, "Main Lagi");
        result.MainMenuButton = Ui.Button("MainMenu", canvas, "Menu Utama");
    }
}
