/*
 * Runs a two-page tako tutorial. StartTutorial shows page 0 with a spotlight placed from the
 * tako's screen position and flags the UI as busy. ShowTutorial logs an analytics event and
 * switches to page 1. CloseTutorial clears the flags, hides page 1 and raises OnTutorialFinish.
 */
using UnityEngine;
using UnityEngine.Events;

public class TakoTutorialManager : MonoBehaviour
{
    public GameObject[] TutorialPages;
    public RectTransform Spotlight;
    public RectTransform CanvasUI;
    public RectTransform TopUI;

    /// <summary>
    /// Starts as an empty delegate, so invoking it with no listeners does not throw.
    /// </summary>
    public UnityAction OnTutorialFinish = delegate { };

    public void StartTutorial(Vector3 takoPosition)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(takoPosition);
        // Fraction of the screen width, from 0 at the left edge to 1 at the right.
        float percentX = screenPos.x / Camera.main.pixelWidth;

        TutorialPages[0].SetActive(true);
        // Scales the fraction by the spotlight's own width and shifts it 75 left. Example: a width
        // of 1000 at 0.5 gives x 425.
        Spotlight.anchoredPosition = new Vector2((Spotlight.sizeDelta.x * percentX) - 75, Spotlight.anchoredPosition.y);

        UIManager.Instance.IsUiOpened = true;
        UIManager.Instance.IsTutorialOpened = true;

        UIManager.Instance.MudikController.PlayTutorial(true);
    }

    public void ShowTutorial()
    {
        MyAnalytics.Instance.SendDayData("FinishedTakoTutorial1", "Tako Tutorial");
        TutorialPages[0].SetActive(false);
        TutorialPages[1].SetActive(true);
    }

    public void CloseTutorial()
    {
        UIManager.Instance.IsUiOpened = false;
        UIManager.Instance.IsTutorialOpened = false;

        UIManager.Instance.MudikController.PlayTutorial(false);

        TutorialPages[1].SetActive(false);

        OnTutorialFinish();
    }
}
