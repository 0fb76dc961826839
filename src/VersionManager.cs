using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Asks the version server which version the store requires and compares it with this build's
/// Application.version. OnVersionCheckDone reports success, or why not: an older build needs an
/// update, an unreachable server is a connection error, an unreadable answer a server error.
/// </summary>
public class VersionManager : MonoBehaviour
{
    public enum VersionErrorType
    {
        None,
        NeedUpdate,
        ConnectionError,
        VersionServerError
    }

    public string VersionUrl = "http://studio.example/version.php";

    public UnityAction<bool, VersionErrorType> OnVersionCheckDone = delegate { };

    public void CheckVersion()
    {
        StartCoroutine(DoCheckVersion());
    }

    /// <summary>
    /// Opens this game's store page.
    /// </summary>
    public void UpdateGame()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    private IEnumerator DoCheckVersion()
    {
        WWW www = new WWW(VersionUrl);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("Version check failed: " + www.error);
            OnVersionCheckDone(false, VersionErrorType.ConnectionError);
            yield break;
        }

        // The answer is {"error":0,"version":"1.2"}; anything else is a server error.
        JSONObject response = new JSONObject(www.text);
        Version required;
        if (!response.HasField("version") || !response.HasField("error") || response["error"].n != 0
            || !Version.TryParse(response["version"].str, out required))
        {
            Debug.LogWarning("Version server answered: " + www.text);
            OnVersionCheckDone(false, VersionErrorType.VersionServerError);
        }
        else if (new Version(Application.version) < required)
        {
            Debug.Log("Version " + Application.version + " is older than the required " + required);
            OnVersionCheckDone(false, VersionErrorType.NeedUpdate);
        }
        else
        {
            OnVersionCheckDone(true, VersionErrorType.None);
        }
    }
}
