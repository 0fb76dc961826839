/*
 * Presents one news page: SetNews copies an entry's id, type and link, shows its image at the
 * texture's pixel size, and toggles the check-now and more-games sections. The action button opens
 * the booster page for type 1 and the stored URL otherwise, and the close button forwards to
 * OnCloseButtonClicked, which a viewer can subscribe to.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NewsItem : MonoBehaviour {

    public Image NewsImage;
    public Toggle DontShowAgainIndicator;
    public GameObject CloseButtonHolder;
    public GameObject CheckNowButtonHolder;
    public GameObject DontShowAgainIndicatorHolder;

    public GameObject MoreGamesHolder;
    public MoreGamesViewer MoreGamesViewer;

    private int _id;
    private int _type;
    private string _url;

    private bool _isHighlight;

    /// <summary>
    /// Starts as an empty delegate, so invoking it is valid even when nobody has subscribed.
    /// </summary>
    public UnityAction OnCloseButtonClicked = () => { };

    public int Id { get { return _id; } }

    public void OKButtonClicked()
    {
        if (_type == 1)
        {
            // Highlight pages leave the news panel open; regular pages close it before switching
            // away.
            if(!_isHighlight)
            {
                UIManager.Instance.ShowNews(false);
            }
            //Booster Page
            UIManager.Instance.ShowBooster();
        }
        else
        {
            if (!_isHighlight)
            {
                UIManager.Instance.ShowNews(false);
            }
            //Open URL
            Application.OpenURL(_url);
        }
    }

    public void CloseButtonClicked()
    {
        OnCloseButtonClicked();
    }

    public void SetNews(NewsRequest.NewsData data, Texture2D newsImage, bool isHighlight)
    {
        var sprite = Sprite.Create(newsImage, new Rect(0, 0,newsImage.width, newsImage.height), new Vector2(0.5f, 0.5f));
        NewsImage.sprite = sprite;
        NewsImage.rectTransform.sizeDelta = sprite.rect.size;

        _url = data.LinkUrl;
        _id = data.Id;
        _type = data.Type;

        _isHighlight = isHighlight;

        if(string.IsNullOrEmpty(_url))
        {
            CheckNowButtonHolder.SetActive(false);
        }
        else
        {
            CheckNowButtonHolder.SetActive(true);
        }

        if (_type == 2)
        {
            MoreGamesHolder.SetActive(true);
            // The game list is filled only when more-games data exists and a viewer is assigned;
            // otherwise the section is shown without filling its slots.
            if (MoreGamesRequest.Instance.GamesData != null && MoreGamesViewer != null)
            {
                MoreGamesViewer.SetUpGames();
            }
        }
        else
            MoreGamesHolder.SetActive(false);
    }
}
