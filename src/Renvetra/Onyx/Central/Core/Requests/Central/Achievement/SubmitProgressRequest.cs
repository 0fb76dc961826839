/*
 * Posts an achievement's progress value for a user to the achievement service and reports the
 * reply through OnComplete. The constructor subscribes OnRequestDone to the HttpRequest once, and
 * SendRequest fills and wraps a SubmitProgressMessage before posting it. OnRequestDone always
 * produces a non-null ServerResponseAchievementUnlockMessage: the decoded body, or one flagged
 * ErrorUnknownResponse or ErrorNoConnection.
 */
using Renvetra.Onyx.Central.Core.Messages;
using Renvetra.Onyx.Central.Core.Messages.Responses;
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Core.Utils;

using UnityEngine;
using UnityEngine.Events;
using Renvetra.Onyx.Unity.Utils;
using JsonUtility = Renvetra.Onyx.Core.Utils.JsonUtility;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Achievement
{
    public class SubmitProgressRequest
    {
        public UnityAction<ServerResponseAchievementUnlockMessage> OnComplete;

        private HttpRequest _request;

        public SubmitProgressRequest()
        {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        /// <summary>
        /// Arguments are positional and several are strings, so apiKey, sessionId and token must
        /// come in exactly this order; AchievementManager.SendProgress passes them from
        /// OnyxManager.
        /// </summary>
        public void SendRequest(long gameId, long userId, int achievementId, string apiKey, long progress, string sessionId, string token)
        {
            string url = ServerApiUrl.Instance.ServerAchievementUrl + ServerApiUrl.Instance.AchievementSubmitProgress;
            SubmitProgressMessage message = new SubmitProgressMessage();
            message.GameId = gameId;
            message.UserId = userId;
            message.AchievementId = achievementId;
            message.ApiKey = apiKey;
            message.Progress = progress;
            message.SessionId = sessionId;
            message.Token = token;

			var encodedMessage = MessageHelper.WrapMessage(message) as SubmitProgressMessage;
            _request.DoHttpPostRequest(url, encodedMessage);
        }

        private void OnRequestDone()
        {
            Debug.Log(_request.Output);

            ServerResponseAchievementUnlockMessage response = null;

            // When the request reports an error, decoding is skipped and the failure surfaces as
            // ErrorNoConnection, while a body that decodes to null becomes ErrorUnknownResponse.
            if(!_request.IsError)
            {
                response = JsonUtility.Decode<ServerResponseAchievementUnlockMessage>(_request.Output);
                if (response == null)
                {
                    response = new ServerResponseAchievementUnlockMessage();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            }
            else
            {
                response = new ServerResponseAchievementUnlockMessage();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if(OnComplete != null)
            {
                OnComplete(response);
            }
        }
    }
}
