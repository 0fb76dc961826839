/*
 * Drives the news UI panels: shows the announcement on start, and shows the news or highlight
 * panel only after the matching NewsViewer has finished building its items.
 */
using UnityEngine;
using System.Collections;

public class NewsController : MonoBehaviour {

    public NewsViewer NewsViewer;
    public NewsViewer HighlightNewsViewer;

	void Start() {
        DisplayAnnouncement();
    }

    IEnumerator WaitHighlightGenerated()
    {
        yield return new WaitUntil(() => { return HighlightNewsViewer.IsLoaded; });
        // The highlight panel appears only when at least one unseen item was built.
        if (HighlightNewsViewer.NewsCount > 0)
        {
            UIManager.Instance.ShowHighLight(true);
        }        
    }

	public void DisplayNews () {
        NewsViewer.GenerateNews();
        StartCoroutine(WaitNewsGenerated());
    }

    public void DisplayAnnouncement()
    {
        UIManager.Instance.ShowAnnouncement(true);
    }

    IEnumerator WaitNewsGenerated()
    {
        yield return new WaitUntil(() => { return NewsViewer.IsLoaded; });
        UIManager.Instance.ShowNews(true);
    }
}
