/*
 * Shows one promoted game's icon on a button and opens its store page when clicked, or shows the
 * empty icon and opens a fixed site when no data is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SellaVan.MoreGames
{
    public class MoreGameIcon : MonoBehaviour
    {
        public RawImage Icon;
        public Button IconButton;

        private MoreGameData _data;

        // Use this for initialization
        void Start()
        {
            IconButton.onClick.AddListener(this.OnClickButton);

            // Because Start clears the data, a SetData call made before this component's Start is
            // undone.
            SetData(null);
        }

        public void SetData(MoreGameData data)
        {
            _data = data;
            if (data != null)
            {
                Icon.texture = data.IconTexture;
            }
            else
            {
                Icon.texture = Resources.Load<Texture2D>("more_games_icon_empty");
            }
        }

        private void OnClickButton()
        {
            string gameId = string.Empty;
            if (_data != null)
            {
                // The analytics id is the package name when data is set and the fallback URL
                // otherwise.
                gameId = _data.PackageName;
                Application.OpenURL(_data.MarketUrl);
            }
            else
            {
                gameId = "http://studio.example/";
                Application.OpenURL("http://studio.example/");
            }

            // MyAnalytics lives only in the Game scene; elsewhere the event is not sent.
            if (MyAnalytics.Instance != null)
            {
                MyAnalytics.Instance.SendMoreGamesClicked(gameId);
            }
        }
    }
}
