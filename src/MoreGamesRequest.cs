using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads the studio's other games and their icons once at start, leaving out this game.
/// IsLoaded turns true when done, also when the server could not be reached (the list is then
/// empty). GameIcons runs parallel to GamesData; an icon that fails to load is null.
/// </summary>
public class MoreGamesRequest : MonoBehaviour
{
    [Serializable]
    public class MoreGamesData
    {
        public string PackageName;
        public string GameId;
        public string IconUrl;
    }

    private static MoreGamesRequest _instance;
    public static MoreGamesRequest Instance { get { return _instance; } }

    public string ServerUrl = "http://studio.example/more-games.php";

    public MoreGamesData[] GamesData = new MoreGamesData[0];
    public Texture2D[] GameIcons = new Texture2D[0];

    public bool IsLoaded { get; private set; }

    void Awake()
    {
        _instance = this;
    }

    IEnumerator Start()
    {
        WWW www = new WWW(ServerUrl + "?game_id=" + WWW.EscapeURL(Application.identifier) + "&platform=android");
        yield return www;

        List<MoreGamesData> games = new List<MoreGamesData>();
        JSONObject list = string.IsNullOrEmpty(www.error) ? new JSONObject(www.text)["data"] : null;
        if (list == null)
        {
            Debug.LogWarning("More games request failed: " + (www.error ?? www.text));
        }
        else
        {
            foreach (JSONObject item in list.list)
            {
                MoreGamesData data = new MoreGamesData();
                data.PackageName = NewsRequest.Field(item, "package_name");
                data.GameId = NewsRequest.Field(item, "game_id");
                data.IconUrl = NewsRequest.Field(item, "icon_url");
                games.Add(data);
            }
        }

        Texture2D[] icons = new Texture2D[games.Count];
        for (int i = 0; i < games.Count; i++)
        {
            WWW icon = new WWW(games[i].IconUrl);
            yield return icon;
            icons[i] = string.IsNullOrEmpty(icon.error) ? icon.texture : null;
        }

        GamesData = games.ToArray();
        GameIcons = icons;
        IsLoaded = true;
    }
}
