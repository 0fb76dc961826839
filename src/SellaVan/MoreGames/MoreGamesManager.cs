/*
 * Fills a fixed set of game icons from data fetched by a MoreGames handler: the icons are cleared,
 * the handler is asked for data, and its completion event fills the icons in order.
 */
using UnityEngine;

namespace SellaVan.MoreGames
{
    public class MoreGamesManager : MonoBehaviour
    {
        public MoreGameIcon[]   Icons;
        public MoreGames        MoreGamesHandler;

        public Sprite           IconEmpty;

        // Use this for initialization
        void Start()
        {
            Reset();
            MoreGamesHandler.OnRequestComplete += PopulateContent;
            MoreGamesHandler.RequestData();
        }

        public void PopulateContent()
        {
            for (int i = 0; i < MoreGamesHandler.Items.Length; ++i)
            {
                MoreGameData newGame = MoreGamesHandler.Items[i];

                // Items beyond the number of icons are skipped. Icons beyond the item count keep
                // the null data set by Reset.
                if (Icons.Length > i)
                {
                    Icons[i].SetData(newGame);
                }
            }
        }

        public void  Reset()
        {
            for (int i = 0; i < Icons.Length; ++i)
            {
                Icons[i].SetData(null);
            }
        }
    }
}
