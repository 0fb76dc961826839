/*
 * Fetches the list of promoted games from a server in a coroutine and turns the JSON reply into
 * MoreGameData items, which begin loading their textures at once. OnRequestComplete is raised only
 * on success.
 */
using System.Collections;
using System.Collections.Generic;
using SellaVan.Extension;
using UnityEngine;
using System;

namespace SellaVan.MoreGames
{
    public class MoreGames : MonoBehaviour
    {
        public MoreGameData Dummy;
        public MoreGameData[] Items;
        public string GameIdAndroid = "com.example.dummygame";
        public string GameIdApple   = "1234567890";
        public string ServerUrl     = "http://studio.example/more-game-server/list.php";

        public Action OnRequestComplete = () => { };

        private bool _busy;

        #region Public
        public void RequestData()
        {
            // A new request cannot start while one is in flight.
            if (!_busy)
            {
                _busy = true;
                StartCoroutine(DoRequest());
            }
        }
        #endregion

        #region Private
        private IEnumerator DoRequest()
        {
            // The request always asks for the Android id and platform.
            WWW www = new WWW(ServerUrl + "?game_id=" + GameIdAndroid + "&platform=android");
            yield return www;
            // The busy flag is cleared before parsing, so a reply that throws while being parsed
            // does not block later requests.
            _busy = false;

            if (www.error == null || www.error.Length == 0)
            {
                Hashtable response = new JSONObject(www.text).ToHashtable();
                // error must arrive as a JSON integer, because the unboxing cast fails on a
                // missing entry or a decimal.
                if ((int)response["error"] == 0)
                {
                    ArrayList data = (ArrayList)response["data"];
                    // Items is replaced only on success, and each entry needs all six keys, or
                    // ToString on a missing one throws.
                    Items = new MoreGameData[data.Count];
                    for (int i = 0; i < data.Count; i++)
                    {
                        Hashtable item = (Hashtable)data[i];
                        Items[i] = new MoreGameData(
                            item["name"].ToString(),
                            item["desc"].ToString(),
                            item["package_name"].ToString(),
                            item["game_id"].ToString(),
                            item["icon_url"].ToString(),
                            item["banner_url"].ToString());
                    }

                    OnRequestComplete();
                }
                else
                {
                    // On either failure the old Items stay and OnRequestComplete is not raised.
                    Debug.LogError("Failed to contact more game server: " + response["error"]);
                }
            }
            else
            {
                Debug.LogError("Failed to contact more game server: Network error");
            }
        }
        #endregion
    }
}
