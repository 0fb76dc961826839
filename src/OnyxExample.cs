/*
 * A test harness that exposes the SDK's login, profile, leaderboard and achievement calls as
 * inspector context-menu entries, each of which logs its server result with Debug.LogWarning.
 * Start fetches the OnyxManager singleton into the Onyx field and initialises it with gameId and
 * gameKey. Every other method reads that field, so Start has to run first. GetLeaderboard fills
 * the leaderboard field that LoadData, LoadPage and SubmitScore then use. CreateAchievements fills
 * the achievements collection that GetAchievementAtIdx indexes into with selectedAchievementIdx.
 */
using System;
using Renvetra.Onyx.Central.Core.Messages.Responses;
using Renvetra.Onyx.Central.Core.Requests.Central.Achievement;
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Unity;
using Renvetra.Onyx.Central.Core.Requests.Central.Voucher;
using Renvetra.Onyx.Unity.Object;
using UnityEngine;
using UnityEngine.UI;

public class OnyxExample : MonoBehaviour
{
    [Header("Login")]
    public string Email;

    public string Password;

    [Space] 
    public string GoogleToken;

    [Space]
    public string FbId;

    public string FbToken;

    /// <summary>
    /// Sent to Init together with gameKey in Start, both as entered in the inspector.
    /// </summary>
    public string gameId = "0";
    public string gameKey = "YOUR_GAME_KEY";

    [Space]
    [Header("Leaderboard")]
    public string leaderboardId = "0";
    public Renvetra.Onyx.Unity.Object.LeaderboardObject leaderboard;
    public int pageToBeLoad;
    public int scoreToBeSubmit = 1000;

    [Space]
    [Header("Achievement")]
    public AchievementCollection achievements;
    public AchievementObject achievement;
    /// <summary>
    /// An index outside the range of achievements.Achievements throws when GetAchievementAtIdx
    /// runs.
    /// </summary>
    public int selectedAchievementIdx;
    public int achievementProgress = 100;
    
    /// <summary>
    /// Whatever is assigned here in the inspector is replaced in Start by the singleton instance.
    /// </summary>
    public OnyxManager Onyx;

    private void Start()
    {
        Onyx = OnyxManager.Instance;
        // Init runs once per component start, before any menu call can reach the SDK.
        Onyx.Init(gameId, gameKey);
    }

    #region Authentication

    [ContextMenu("Show Auth UI")]
    public void ShowAuthUI()
    {
        Onyx.User.ShowAuthUI();
    }

    [ContextMenu("Hide Auth UI")]
    public void HideAuthUI()
    {
        Onyx.User.HideAuthUI();
    }

    [ContextMenu("Register")]
    public void Register()
    {
        Onyx.User.RegisterByEmail(Email, Password,
            delegate(Renvetra.Onyx.Core.Messages.Responses.ServerResponseMessage response)
            {
                // IsAuthenticated is read when the callback fires, so it shows the state after the
                // register attempt rather than before it.
                Debug.LogWarning(string.Format("register result {0} [{1}] - IsAuthenticated:{2}", response.IsSuccess,
                    response.ErrorCode, Onyx.User.IsAuthenticated));
            });
    }

    [ContextMenu("Login Email")]
    public void LoginEmail()
    {
        Onyx.User.AuthByEmail(Email, Password, delegate(Renvetra.Onyx.Core.Messages.Responses.ServerResponseMessage response)
        {
            Debug.LogWarning(string.Format("login email result {0} [{1}] - IsAuthenticated:{2}", response.IsSuccess,
                response.ErrorCode, Onyx.User.IsAuthenticated));
        });
    }

    [ContextMenu("Login Google")]
    public void LoginGoogle()
    {
        Onyx.User.AuthByGoogle(GoogleToken,
            delegate(Renvetra.Onyx.Core.Messages.Responses.ServerResponseMessage response)
            {
                Debug.LogWarning(string.Format("login google result {0} [{1}] - IsAuthenticated:{2}", response.IsSuccess,
                    response.ErrorCode, Onyx.User.IsAuthenticated));
            });
    }

    [ContextMenu("Login FB")]
    public void LoginFacebook()
    {
        Onyx.User.AuthByFacebook(FbId, FbToken,
            delegate(Renvetra.Onyx.Core.Messages.Responses.ServerResponseMessage response)
            {
                Debug.LogWarning(string.Format("login facebook result {0} [{1}] - IsAuthenticated:{2}",
                    response.IsSuccess, response.ErrorCode, Onyx.User.IsAuthenticated));
            });
    }

    [ContextMenu("Get Profile")]
    public void GetProfile()
    {
        Onyx.User.Profile.LoadData(delegate(Renvetra.Onyx.Core.Messages.Responses.ServerResponseMessage response)
        {
            // The third value is the profile's ToString output, read after LoadData has completed.
            Debug.LogWarning(string.Format("get profile result {0} [{1}] - IsAuthenticated:{2}", response.IsSuccess,
                response.ErrorCode, Onyx.User.Profile.ToString()));
        });
    }

    [ContextMenu("Logout")]
    public void Logout()
    {
        Onyx.User.Logout();
    }

    #endregion

    #region Leaderboard

    [ContextMenu("Leaderboard Get Leaderboard")]
    public void GetLeaderboard()
    {
        // Only builds a local object holding leaderboardId, as CreateLeaderboard shows, and makes
        // no server call. A new object replaces the previous one on each call.
        leaderboard = OnyxManager.Instance.Leaderboard.CreateLeaderboard(leaderboardId);
    }

    [ContextMenu("Leaderboard Load Data")]
    public void LoadData()
    {
        // Needs leaderboard to be non-null, so GetLeaderboard must be run first when no object was
        // assigned in the inspector.
        leaderboard.LoadData(delegate(Renvetra.Onyx.Core.Messages.Responses.ServerResponseMessage response)
        {
            // Logs the raw error code and whether it equals SUCCESS.
            Debug.LogWarning(string.Format("Leaderboard loaded - {0} ({1})", response.ErrorCode,
                response.ErrorCode == ErrorCodeEnum.SUCCESS));
        });
    }

    [ContextMenu("Leaderboard Load Page")]
    public void LoadPage()
    {
        // pageToBeLoad is passed through unchecked, so any range rules on page numbers come from
        // LoadPage itself.
        leaderboard.LoadPage(pageToBeLoad, delegate(Renvetra.Onyx.Core.Messages.Responses.ServerResponseMessage response)
        {
            Debug.LogWarning(string.Format("Load page done with {0} ({1})", response.ErrorCode,
                response.ErrorCode == ErrorCodeEnum.SUCCESS));
        });
    }

    [ContextMenu("Leaderboard Submit Score")]
    public void SubmitScore()
    {
        // The int score is sent to the leaderboard object's SendScore, and the response is logged
        // the same way as the other leaderboard calls.
        leaderboard.SendScore(scoreToBeSubmit, delegate(Renvetra.Onyx.Core.Messages.Responses.ServerResponseMessage response)
        {
            Debug.LogWarning(string.Format("Leaderboard send score - {0} ({1})", response.ErrorCode,
                response.ErrorCode == ErrorCodeEnum.SUCCESS));
        });
    }

    #endregion

    #region Achievement


    #region UI Functions

    [ContextMenu("Show Achievement UI")]
    public void ShowAchievementUI()
    {
        Onyx.Achievement.ShowAchievementUI();
    }

    [ContextMenu("Hide Achievement UI")]
    public void HideAchievementUI()
    {
        Onyx.Achievement.HideAchievementUI();
    }

    #endregion
    

    public void CreateAchievements()
    {
        achievements = Onyx.Achievement.GetAchievement();
    }

    public void GetAchievementAtIdx()
    {
        achievement = achievements.Achievements[selectedAchievementIdx];
    }

    public void LoadDataAchievement()
    {
    }

    [ContextMenu("Achievement - submit progress")]
    public void SubmitProgressAchievement()
    {
        // A new request object is built for each submit, so each call has its own completion
        // handler.
        var apiRequest = new SubmitProgressRequest();
        // The handler is attached before SendRequest so it is in place when the reply arrives.
        apiRequest.OnComplete += delegate(ServerResponseAchievementUnlockMessage response)
        {
            Debug.LogWarning(string.Format("SubmitProgressAchievement - {0} ({1})", response.ErrorCode,
                response.ErrorCode == ErrorCodeEnum.SUCCESS));
        };

        // long.Parse throws if the profile UserId is null or not numeric, for example before
        // login. The key, session id and token are read straight from the manager's fields.
        apiRequest.SendRequest(0, long.Parse(Onyx.User.Profile.UserId), 1, 
            Onyx._apiKey, achievementProgress,
            Onyx.SessionId, Onyx._tokenStr);
    }

    #endregion
}
