using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages a horizontal ScrollRect: each child of its content is one page.
/// The previous and next buttons call PreviousPage and NextPage; they are turned off at the ends.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class ScrollSnapRect : MonoBehaviour
{
    public Button PrevButton;
    public Button NextButton;

    private int _page;

    public void SetPage(int page)
    {
        ScrollRect scroll = GetComponent<ScrollRect>();
        int count = scroll.content.childCount;
        _page = Mathf.Clamp(page, 0, Mathf.Max(0, count - 1));
        scroll.horizontalNormalizedPosition = count > 1 ? (float)_page / (count - 1) : 0f;
        PrevButton.interactable = _page > 0;
        NextButton.interactable = _page < count - 1;
    }

    public void NextPage()
    {
        SetPage(_page + 1);
    }

    public void PreviousPage()
    {
        SetPage(_page - 1);
    }
}
