/*
 * Builds the pages of a news panel once both the news and more-games requests have loaded.
 * GenerateNews starts a single waiting coroutine, and InitNews then creates a news item per entry
 * under ItemParent, adds page-selection markers and wires the last page's close button. It sets
 * IsLoaded last, so callers waiting on it show the panel only when the pages exist. When
 * IsHighlightNews is set, entries already marked seen in PlayerPrefs are skipped, and
 * CheckNeverShowAgain records the toggled ones.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class NewsViewer : MonoBehaviour {

    public bool IsHighlightNews;

    public const string SAVE_NEWS_SEEN_PREFIX = "tm_news_";

    public string ItemResourcePath = "News/NewsItem";
    public UnityAction OnPageAdded = () => { };

    public GameObject ItemParent;
    public GameObject PageSelectionParent;
    public GameObject PageSelection;
    public GameObject NewsEmptyPage;

    private GameObject _item;
    private List<NewsItem> _newsItems;

    private bool _isLoaded = false;
    private bool _isWaitingData;

    /// <summary>
    /// Valid only after InitNews has created the list.
    /// </summary>
    public int NewsCount { get { return _newsItems.Count; } }
    public bool IsLoaded { get { return _isLoaded; } }

    IEnumerator WaitRequestFinish()
    {
        // Both requests are awaited because SetNews on a type 2 entry reads the more-games data.
        yield return new WaitUntil(() => { return NewsRequest.Instance.IsLoaded && MoreGamesRequest.Instance.IsLoaded; });
        InitNews();
    }

    void InitNews()
    {
        //load news
        _newsItems = new List<NewsItem>();
        for (int i = 0; i < NewsRequest.Instance.NewsDatas.Length; i++)
        {
            var showed = false;
            if (IsHighlightNews)
            {
                // A stored 1 under the prefix plus the entry id marks it as seen, so key tm_news_7
                // hides the entry with id 7.
                showed = PlayerPrefs.GetInt(SAVE_NEWS_SEEN_PREFIX + NewsRequest.Instance.NewsDatas[i].Id, 0) == 1;
            }
            if (showed)
                continue;

            GameObject newItem;
            GameObject newPageSelection;
            // The first item is loaded from Resources and kept as the template; later items clone
            // it, and only they add a page-selection marker, so N items add N-1 markers.
            if (_item == null)
            {
                _item = Instantiate(Resources.Load(ItemResourcePath, typeof(GameObject))) as GameObject;
                _item.transform.SetParent(ItemParent.transform, false);
                newItem = _item;
                
            }
            else
            {
                newItem = Instantiate(_item);
                newItem.transform.SetParent(ItemParent.transform, false);

                newPageSelection = Instantiate(PageSelection);
                newPageSelection.transform.SetParent(PageSelectionParent.transform, false);
            }

            var newsItem = newItem.GetComponent<NewsItem>();
            if (newsItem != null)
            {
                // NewsImages is indexed in step with NewsDatas, so both arrays must line up.
                newsItem.SetNews(NewsRequest.Instance.NewsDatas[i], NewsRequest.Instance.NewsImages[i], IsHighlightNews);

                if (!IsHighlightNews)
                {
                    newsItem.DontShowAgainIndicatorHolder.SetActive(false);
                }

                _newsItems.Add(newsItem);
            }

        }

        if (_newsItems.Count > 0)
        {
            // Only the last page gets a close button, and clicking it hides this viewer's panel.
            _newsItems[_newsItems.Count - 1].CloseButtonHolder.SetActive(true);
            _newsItems[_newsItems.Count - 1].OnCloseButtonClicked += CloseView;

        }
        else
        {
            NewsEmptyPage.SetActive(true);
            PageSelectionParent.SetActive(false);
        }

        OnPageAdded();

        _isLoaded = true;
    }

    public void GenerateNews()
    {
        if (!_isLoaded)
        {
            // _isWaitingData is never cleared, so the coroutine starts at most once and the items
            // are built once per viewer.
            if(!_isWaitingData)
            {
                _isWaitingData = true;
                StartCoroutine(WaitRequestFinish());
            }
        }
    }

    public void CheckNeverShowAgain()
    {
        if (!IsHighlightNews) return;
        for (int i = 0; i < _newsItems.Count; i++)
        {
            if (_newsItems[i].DontShowAgainIndicator.isOn)
            {
                PlayerPrefs.SetInt(SAVE_NEWS_SEEN_PREFIX + _newsItems[i].Id, 1);
            }
        }
    }

    public void CloseView()
    {
        if (IsHighlightNews)
        {
            UIManager.Instance.ShowHighLight(false);
        }
        else
        {
            UIManager.Instance.ShowNews(false);
        }
    }
}
