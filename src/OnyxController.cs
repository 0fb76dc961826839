using Facebook.Unity;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Unity;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Signs the player in to Onyx with their Facebook login, after FbManager's login or at start
/// when Facebook is already logged in, and reports the result.
/// </summary>
public class OnyxController : MonoBehaviour
{
    private static OnyxController _instance;
    public static OnyxController Instance { get { return _instance; } }

    public string GameId = "5";
    public string GameKey = "YOUR_ONYX_GAME_KEY";

    public OnyxManager Onyx { get; private set; }

    public UnityAction OnLoginOnyxSuccessed = () => { };
    public UnityAction<ServerResponseMessage> OnLoginOnyxFailed = (ServerResponseMessage response) => { };

    void Awake()
    {
        _instance = this;
        Onyx = OnyxManager.Instance;
        // The SDK object outlives scene loads; it is set up (and a saved login restored) once.
        if (Onyx._apiKey != GameKey)
        {
            Onyx.Init(GameId, GameKey);
        }
    }

    void Start()
    {
        FbManager.Instance.OnFacebookInitDone += () =>
        {
            if (FbManager.Instance.IsFbLoggedIn && !Onyx.User.IsAuthenticated)
            {
                LoginOnyx();
            }
        };
        FbManager.Instance.OnFacebookLoginDone += success =>
        {
            if (success)
            {
                LoginOnyx();
            }
        };
    }

    public void LoginOnyx()
    {
        if (Onyx.User.IsAuthenticated)
        {
            OnLoginOnyxSuccessed();
            return;
        }
        AccessToken token = AccessToken.CurrentAccessToken;
        Onyx.User.AuthByFacebook(token.UserId, token.TokenString, response =>
        {
            Debug.Log("Onyx login by Facebook: " + (response.IsSuccess ? "success" : "failed " + response.ErrorCode));
            if (response.IsSuccess)
            {
                OnLoginOnyxSuccessed();
            }
            else
            {
                OnLoginOnyxFailed(response);
            }
        });
    }
}
