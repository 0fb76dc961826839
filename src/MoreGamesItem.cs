/*
 * List entry for another game: SetGame stores the package name and game id and shows the icon, and
 * OpenGame opens that package's store page and reports the click.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreGamesItem : MonoBehaviour
{
    public Image GameIcon;

    private string _package;
    private string _gameId;

    public void SetGame(MoreGamesRequest.MoreGamesData data, Texture2D gameIcon)
    {
        _package = data.PackageName;
        _gameId = data.GameId;

        if (gameIcon != null)
        {
            // The sprite covers the whole texture with a centered pivot; a null icon keeps the
            // Image's current sprite.
            GameIcon.sprite = Sprite.Create(gameIcon,
                new Rect(0, 0, gameIcon.width, gameIcon.height),
                new Vector2(0.5f,0.5f));
        }
    }

    public void OpenGame()
    {
        Application.OpenURL("market://details?id=" + _package);
        MyAnalytics.Instance.SendMoreGamesClicked(_gameId);
    }
}
