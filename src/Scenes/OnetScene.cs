/*
 * Builds the Onet scene in code. OnetManager gets the score label, the card grid, the anchor
 * parent, three line images and the card and anchor templates. GameManager, told that its game
 * scene is "Onet", gets the pause button and the pause menu's buttons. OnetManager also keeps a
 * reference to the GameManager.
 */
using SellaVan;
using SellaVan.Util;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    /// <summary>
    /// The Onet game: the easy board (8 cards a row), the path lines and their anchors, the score,
    /// and a GameManager whose pause menu retries Onet or goes back to the main menu.
    /// </summary>
    static void BuildOnet()
    {
        GameObject canvas = Ui.Node("Canvas", null, typeof(Canvas));
        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        game.GameSceneName = "Onet";

        OnetManager onet = new GameObject("OnetManager").AddComponent<OnetManager>();
        onet.Game = game;
        onet.ScoreUI = Ui.Label("Score", canvas, "0");
        onet.BoardEasy = Ui.Node("Board", canvas);
        GridLayoutGroup grid = onet.BoardEasy.AddComponent<GridLayoutGroup>();
        grid.constraintCount = OnetManager.BOARD_COUNT_EASY_X;
        // At eight columns one row spans 8 × 64 + 7 × 4 = 540 units.
        grid.cellSize = new Vector2(64, 80);
        grid.spacing = new Vector2(4, 4);
        onet.Anchor = Ui.Node("Anchors", canvas).transform;
        onet.Lines = new RectTransform[3];
        for (int i = 0; i < onet.Lines.Length; i++)
        {
            // The cast holds because Ui.Node creates every object with a RectTransform.
            onet.Lines[i] = (RectTransform)Ui.Node("Line" + i, canvas, typeof(Image)).transform;
        }
        using (Host.AssetScope())
        {
            onet.AnchorPrefab = Ui.Node("Anchor", null);
            // The card's Face is the Image added by Ui.Node, and its Selected child starts hidden.
            Card card = Ui.Node("Card", null, typeof(Image)).AddComponent<Card>();
            card.Face = card.GetComponent<Image>();
            card.TypeText = Ui.Label("Type", card.gameObject, "");
            card.Selected = Ui.Node("Selected", card.gameObject, typeof(Image));
            card.Selected.SetActive(false);
            onet.CardPrefab = card.gameObject;
        }

        game.PauseButton = Ui.Button("Pause", canvas, "Jeda");
        game.PauseMenu = Ui.Node("PauseMenu", canvas, typeof(Image));
        // Resume is a CloseButton whose ObjectToClose is the pause menu it lives in.
        Ui.Button("Resume", game.PauseMenu, "Lanjut").gameObject.AddComponent<CloseButton>().ObjectToClose = game.PauseMenu;
        game.RetryButton = Ui.Button("Retry", game.PauseMenu, "Ulangi");
        game.MainMenuButton = Ui.Button("MainMenu", game.PauseMenu, "Menu Utama");
    }
}
