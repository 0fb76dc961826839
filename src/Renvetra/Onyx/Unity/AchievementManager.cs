/*
 * Shows and hides an achievement panel loaded from Resources and submits achievement progress for
 * the current player. The prefab is loaded on first show and cached, while at most one panel
 * instance is held in _achievePanelInstance until HideAchievementUI destroys and clears it.
 * SendProgress pulls the game id, user id, api key, session and token from OnyxManager.Instance
 * and relays the server reply to the caller's callback.
 */
using Renvetra.Onyx.Central.Core.Messages.Responses;
using Renvetra.Onyx.Central.Core.Requests.Central.Achievement;
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Core.Messages.Responses;

using UnityEngine;

namespace Renvetra.Onyx.Unity
{
    using object_ = Renvetra.Onyx.Unity.Object;

    [System.Serializable]
    public class AchievementManager
	{
        private GameObject _achievePanelPrefab;
        private GameObject _achievePanelInstance;

		public void ShowAchievementUI()
		{
            if(_achievePanelPrefab == null)
            {
                // If the asset is missing, Load returns null, the field stays null, and the load
                // is retried on the next call.
                _achievePanelPrefab = Resources.Load<GameObject>("Achievement/Achievement Panel UI");
            }

			// A new panel is created only while none is shown, so HideAchievementUI destroys the
			// one on screen.
			if(_achievePanelInstance == null)
			{
				_achievePanelInstance = GameObject.Instantiate(_achievePanelPrefab);
			}
		}

		public void HideAchievementUI()
        {
            if(_achievePanelInstance != null)
            {
                GameObject.Destroy(_achievePanelInstance.gameObject);
                // Destroy takes effect at the end of the frame, so the field is cleared now to let
                // ShowAchievementUI build a fresh panel right away.
                _achievePanelInstance = null;
            }
        }

		public object_.AchievementCollection GetAchievement()
        {
			return new object_.AchievementCollection();
        }

		public object_.AchievementObject GetAchievement(string achievementId)
        {
			return new object_.AchievementObject();
		}

		public void SendProgress(string achievementId, long progress, System.Action<ServerResponseMessage> callback)
        {
			SubmitProgressRequest request = new SubmitProgressRequest();
			request.OnComplete += (ServerResponseAchievementUnlockMessage response) => {
                if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                {
                    Debug.Log("Send achievement progress success");

                }
                else
                {
                    Debug.Log(string.Format("Send achievement progress failed: {0}", response.ErrorCode));
                }

                if (callback != null)
                {
                    callback(response);
                }
			};

            // The ids are held as strings and parsed here: a non-numeric value, such as an
            // achievementId of "abc", throws FormatException before anything is sent, while "12"
            // becomes 12.
            request.SendRequest(long.Parse(OnyxManager.Instance.GameId), 
                                long.Parse(OnyxManager.Instance.User.Profile.UserId),
                                int.Parse(achievementId),
                                OnyxManager.Instance._apiKey,
                                progress,
                                OnyxManager.Instance.SessionId,
                                OnyxManager.Instance._tokenStr);
        }
    }
}
