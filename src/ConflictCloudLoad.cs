/*
 * Drives a notification panel used for a saved-game conflict, and tells listeners through two
 * callbacks when the panel opens or closes.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Events;
using UnityEngine.UI;

public class ConflictCloudLoad : MonoBehaviour
{
    public GameObject NotifPanel;
    public Text TitleText;
    public Text NotifText;
    public Button AcceptButton;
    public UnityAction<bool> OnOpenNotif = (bool value) => { };
    public UnityAction OnCloseNotif = () => { };

    public bool ShowConflictPopup(string time) {
        return ShowNotif("Saved Game Found", time);
    }

    /// <summary>
    /// Fills and opens the panel only when it is hidden and returns false otherwise, so a second
    /// call leaves the shown text untouched; the text argument, which ShowConflictPopup supplies as
    /// its time string, is inserted in bold yellow rich text.
    /// </summary>
    public bool ShowNotif(string title, string text) {
        if (!NotifPanel.activeSelf) {
            TitleText.text = title;
            NotifText.text = "Kami menemukan save game di server kami yang disimpan pada <color=yellow><b>"+text+"</b></color>, Apakah agan ingin melanjutkan progress di save game tersebut?\n(Perhatian: Progress agan saat ini akan terhapus dan diganti dengan progress yang ada di server kami)";

            NotifPanel.SetActive(true);

            OnOpenNotif.Invoke(true);

            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// OnOpenNotif receives the value either way, while OnCloseNotif fires only when hiding.
    /// </summary>
    public void ShowNotif(bool value) {
        NotifPanel.SetActive(value);

        OnOpenNotif.Invoke(value);

        if (!value) {
            OnCloseNotif.Invoke();
        }
    }
}
