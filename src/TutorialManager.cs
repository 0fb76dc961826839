using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The main tutorial, started by ClickerManager when the balance first reaches 30 coins: its pages
/// show one by one through NextPage, and finishing it saves tm_tutorial_finished so it never plays
/// again.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager Instance { get; private set; }

    public GameObject[] TutorialPages;

    public UnityAction OnTutorialFinished = delegate { };

    private int _page;

    private void Awake()
    {
        Instance = this;
    }

    public void PlayTutorial(int page)
    {
        // Marks the UI and tutorial as open, so taps and the city panel wait until the last page.
        UIManager.Instance.IsUiOpened = true;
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

        PlayerPrefs.SetInt("tm_tutorial_finished", 1);

        UIManager.Instance.IsUiOpened = false;
        UIManager.Instance.IsTutorialOpened = false;
        // A popup that opened meanwhile keeps the UI flagged open.
        UIManager.Instance.CheckUIOpened();

        UIManager.Instance.MudikController.PlayTutorial(false);

        // Invoked after the pages are hidden and the UI flags are cleared.
        OnTutorialFinished();
    }
}
