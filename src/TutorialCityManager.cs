using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The city tutorial, shown over the city panel the first time it opens. UIManager saves
/// tm_tutorial_city when OnFinishedTutorialCity fires.
/// </summary>
public class TutorialCityManager : MonoBehaviour
{
    public static TutorialCityManager Instance { get; private set; }

    public GameObject[] TutorialPages;

    public UnityAction OnFinishedTutorialCity = delegate { };

    private int _page;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The panel keeps the UI flagged open; the tutorial flag holds the panel (UIManager ignores
    /// ShowSelectCity meanwhile) until the last page.
    /// </summary>
    public void ShowTutorial(int page)
    {
        UIManager.Instance.IsTutorialOpened = true;
        UIManager.Instance.MudikController.PlayTutorial(true);

        _page = page;
        TutorialPages[_page].SetActive(true);
    }

    /// <summary>
    /// The next button of every page; on the last page it closes the tutorial.
    /// </summary>
    public void NextPage()
    {
        TutorialPages[_page].SetActive(false);
        if (++_page < TutorialPages.Length)
        {
            TutorialPages[_page].SetActive(true);
            return;
        }

        UIManager.Instance.IsTutorialOpened = false;
        UIManager.Instance.MudikController.PlayTutorial(false);

        OnFinishedTutorialCity();
    }
}
