/*
 * Toggles a help panel and its text together and reports Index through OnShowHelp only when
 * opening, so a listener can track which popup is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HelpButtonController : MonoBehaviour
{
    [SerializeField] public GameObject HelpPanel;
    [SerializeField] public GameObject HelpTextObj;
    [SerializeField] public Text HelpText;

    public UnityAction<int> OnShowHelp = (int index) => { };

    public int Index;

    public bool IsShown = false;

    public void ShowHelpPanel()
    {
        IsShown = !IsShown;
        HelpPanel.SetActive(IsShown);
        HelpTextObj.SetActive(IsShown);

        if (IsShown)
        {
            OnShowHelp(Index);
        }
    }

    public void CloseHelpPanel()
    {
        // Forces the closed state, so the next ShowHelpPanel call opens the panel again.
        IsShown = false;
        HelpPanel.SetActive(IsShown);
        HelpTextObj.SetActive(IsShown);
    }

    public void SetText(string text)
    {
        this.HelpText.text = text;
    }
}
