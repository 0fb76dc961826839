using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads the news list and each news image once at start. IsLoaded turns true when done, also
/// when the server could not be reached (the list is then empty). NewsImages runs parallel to
/// NewsDatas; an image that fails to load is a blank texture.
/// </summary>
public class NewsRequest : MonoBehaviour
{
    [Serializable]
    public class NewsData
    {
        public int Id;
        /// <summary>1 opens the booster panel, 2 the more-games page, anything else LinkUrl.</summary>
        public int Type;
        public string LinkUrl;
        public string ImageUrl;
    }

    private static NewsRequest _instance;
    public static NewsRequest Instance { get { return _instance; } }

    public string ServerUrl = "http://studio.example/news.php";

    public NewsData[] NewsDatas = new NewsData[0];
    public Texture2D[] NewsImages = new Texture2D[0];

    public bool IsLoaded { get; private set; }

    void Awake()
    {
        _instance = this;
    }

    IEnumerator Start()
    {
        WWW www = new WWW(ServerUrl);
        yield return www;

        List<NewsData> news = new List<NewsData>();
        JSONObject list = string.IsNullOrEmpty(www.error) ? new JSONObject(www.text)["data"] : null;
        if (list == null)
        {
            Debug.LogWarning("News request failed: " + (www.error ?? www.text));
        }
        else
        {
            foreach (JSONObject item in list.list)
            {
                NewsData data = new NewsData();
                data.Id = int.Parse(Field(item, "id"));
                data.Type = int.Parse(Field(item, "type"));
                data.LinkUrl = Field(item, "link_url");
                data.ImageUrl = Field(item, "image_url");
                news.Add(data);
            }
        }

        Texture2D[] images = new Texture2D[news.Count];
        for (int i = 0; i < news.Count; i++)
        {
            WWW image = new WWW(news[i].ImageUrl);
            yield return image;
            images[i] = string.IsNullOrEmpty(image.error) ? image.texture : new Texture2D(2, 2);
        }

        NewsDatas = news.ToArray();
        NewsImages = images;
        IsLoaded = true;
    }

    /// <summary>
    /// A field as text, numbers included; empty when missing.
    /// </summary>
    public static string Field(JSONObject obj, string name)
    {
        JSONObject value = obj[name];
        if (value == null || value.type == JSONObject.Type.NULL)
        {
            return string.Empty;
        }
        return value.type == JSONObject.Type.STRING ? value.str : value.ToString();
    }
}
