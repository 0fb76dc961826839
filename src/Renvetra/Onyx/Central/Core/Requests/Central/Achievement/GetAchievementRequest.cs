/*
 * Sends one achievement lookup for a game and user to the achievement service and hands the
 * outcome to a single callback. The constructor ties the private HttpRequest's completion event to
 * OnRequestDone. SendRequest builds and posts the message, and OnRequestDone turns the raw output
 * into a ServerResponseAchievementMessage that is never null.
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
    public class GetAchievementRequest
    {
        /// <summary>
        /// It is read only when the reply arrives, so it must be assigned by then; if it is still
        /// null, the response is discarded.
        /// </summary>
        public UnityAction<ServerResponseAchievementMessage> OnComplete;

        private HttpRequest _request;

        public GetAchievementRequest()
        {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        //Call this to send get achievement request
        public void SendRequest(long gameId, long userId, string apiKey, string sessionId, string token)
        {
            string url = ServerApiUrl.Instance.ServerAchievementUrl + ServerApiUrl.Instance.AchievementGetAchievement;
            GetAchivementMessage message = new GetAchivementMessage();
            message.GameId = gameId;
            message.UserId = userId;
            message.ApiKey = apiKey;
            message.SessionId = sessionId;
            message.Token = token;

			// The as cast yields null if WrapMessage returns some other type, and that null would
			// then be posted.
			var encodedMessage = MessageHelper.WrapMessage(message) as GetAchivementMessage;
            _request.DoHttpPostRequest(url, encodedMessage);
        }

        private void OnRequestDone()
        {
            Debug.Log(_request.Output);

            ServerResponseAchievementMessage response = null;

            if(!_request.IsError)
            {
                // A reply that does not decode to this type becomes a placeholder carrying
                // ErrorUnknownResponse, so listeners can branch on ErrorCode alone.
                response = JsonUtility.Decode<ServerResponseAchievementMessage>(_request.Output);
                if (response == null)
                {
                    response = new ServerResponseAchievementMessage();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            }
            else
            {
                response = new ServerResponseAchievementMessage();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if(OnComplete != null)
            {
                OnComplete(response);
            }
        }
    }
}
