/*
 * Fills a fixed set of more-games slots from the loaded MoreGamesRequest data, pairing each game
 * entry with the icon at the same index and hiding slots that have no game.
 */
using UnityEngine;
using System.Collections;


public class MoreGamesViewer : MonoBehaviour {

    public MoreGamesItem[] Items;

    public void SetUpGames()
    {
        for (int i = 0; i < Items.Length; i++)
        {
            // With 4 slots and 2 games, slots 0 and 1 get games and slots 2 and 3 are deactivated;
            // GameIcons must hold at least as many entries as GamesData.
            if (i < MoreGamesRequest.Instance.GamesData.Length)
            {
                Items[i].SetGame(MoreGamesRequest.Instance.GamesData[i], MoreGamesRequest.Instance.GameIcons[i]);
            }
            else
            {
                Items[i].gameObject.SetActive(false);
            }
        }
    }

    IEnumerator WaitMoreGamesRequested()
    {
        // Same fill as SetUpGames, but deferred until the request reports it has loaded.
        yield return new WaitUntil(() => { return MoreGamesRequest.Instance.IsLoaded; });
        for (int i = 0; i < Items.Length; i++)
        {
            if (i < MoreGamesRequest.Instance.GamesData.Length)
            {
                Items[i].SetGame(MoreGamesRequest.Instance.GamesData[i], MoreGamesRequest.Instance.GameIcons[i]);
            }
            else
            {
                Items[i].gameObject.SetActive(false);
            }
        }
    }
}
