/*
 * Demonstrates the more-games flow: it clears all icons, requests the list, and fills the icons
 * once the request completes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SellaVan.MoreGames
{
    public class MoreGamesExample : MonoBehaviour
    {
        public MoreGameIcon[] Icons;
        public MoreGames MoreGamesHandler;
        public Sprite IconEmpty;

        // Use this for initialization
        void Start()
        {
            Reset();
            MoreGamesHandler.OnRequestComplete += PopulateContent;
            MoreGamesHandler.RequestData();
        }

        public void PopulateContent()
        {
            Debug.Log("Populating data");
            // Only as many pairs as the shorter array are filled; for example, 5 items and 3 icons
            // fill icons 0 to 2 and ignore items 3 and 4.
            for (int i = 0; i < MoreGamesHandler.Items.Length; i++)
            {
                MoreGameData data = MoreGamesHandler.Items[i];
                if (Icons.Length > i)
                {
                    Icons[i].SetData(data);
                }
            }
        }

        public void Reset()
        {
            for (int i = 0; i < Icons.Length; i++)
            {
                Icons[i].SetData(null);
            }
        }
    }
}
