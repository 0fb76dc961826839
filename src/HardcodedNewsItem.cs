/*
 * Button handler hides the news panel through UIManager, then opens the configured Url.
 */
using UnityEngine;

public class HardcodedNewsItem : MonoBehaviour
{
    public string Url;

    void Start()
    {
    }

    public void CheckNowButtonClicked()
    {
        UIManager.Instance.ShowNews(false);
        Application.OpenURL(Url);
    }
}
