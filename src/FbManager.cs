using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The Facebook login. Init completes after a frame and raises OnFacebookInitDone (a login kept
/// from an earlier run is then already on); the menu's login button calls Login, whose result is
/// raised as OnFacebookLoginDone. The first login on this device pays the Facebook bonus once.
/// </summary>
public class FbManager : MonoBehaviour
{
    public const string FIRST_TIME_FB_LOGIN = "tm_fb_login_firsttime";

    private static FbManager _instance;
    public static FbManager Instance { get { return _instance; } }

    public UnityAction OnFacebookInitDone = () => { };
    public UnityAction<bool> OnFacebookLoginDone = (bool success) => { };

    public bool IsFbLoggedIn { get { return FB.IsInitialized && FB.IsLoggedIn; } }

    void Awake()
    {
        _instance = this;
        FB.Init(() => OnFacebookInitDone());
    }

    public void Login()
    {
        if (!FB.IsInitialized)
        {
            Debug.LogWarning("Facebook is not initialized yet");
            return;
        }
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "email" }, result =>
        {
            bool success = string.IsNullOrEmpty(result.Error) && !result.Cancelled && FB.IsLoggedIn;
            Debug.Log("Facebook login: " + (success ? "success" : result.Cancelled ? "cancelled" : result.Error));
            if (success && PlayerPrefs.GetInt(FIRST_TIME_FB_LOGIN, 0) != 1)
            {
                PlayerPrefs.SetInt(FIRST_TIME_FB_LOGIN, 1);
                ClickerManager.Instance.BonusJamFromFbLogin();
            }
            OnFacebookLoginDone(success);
        });
    }
}
