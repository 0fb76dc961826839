/*
 * Requests one page of a leaderboard for a user by posting a wrapped GetLeaderboardMessage, then
 * delivers the decoded ServerResponseLeaderboardMessage through OnComplete. The constructor
 * subscribes OnRequestDone to the HttpRequest only once. Every later SendRequest on the same
 * instance therefore reports back through that single handler.
 */
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Leaderboard.Core.Messages;
using Renvetra.Onyx.Leaderboard.Core.Messages.Responses;
using Renvetra.Onyx.Unity.Utils;
using UnityEngine;
using UnityEngine.Events;
using JsonUtility = Renvetra.Onyx.Core.Utils.JsonUtility;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Leaderboard {
    public class GetLeaderboardRequest
    {
        public UnityAction<ServerResponseLeaderboardMessage> OnComplete;

        private HttpRequest _request;

        public GetLeaderboardRequest() {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        /// <summary>
        /// page is copied into the message as given, and no range check is made here.
        /// </summary>
        public void SendRequest(long gameId, long userId, int leaderboardId, int page, string apiKey, string sessionId, string token) {
            var serverUrl = ServerApiUrl.Instance.ServerUrl + ServerApiUrl.Instance.LeaderboardGetLeaderboard;
            var message = new GetLeaderboardMessage()
            {
                GameId = gameId,
                UserId = userId,
                LeaderboardId = leaderboardId,
                Page = page,
                ApiKey = apiKey,
                LeaderboardType = 1,
                SessionId = sessionId,
                Token = token
            };
            message = MessageHelper.WrapMessage(message) as GetLeaderboardMessage;
            _request.DoHttpPostRequest(serverUrl, message);
        }

        private void OnRequestDone() {
            Debug.Log(_request.Output);
            ServerResponseLeaderboardMessage response;
            // A transport error skips decoding and becomes ErrorNoConnection. Output that decodes
            // to null becomes ErrorUnknownResponse, so the callback never receives null.
            if (!_request.IsError) {
                response = JsonUtility.Decode<ServerResponseLeaderboardMessage>(_request.Output);
                if (response == null) {
                    response = new ServerResponseLeaderboardMessage();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            } else {
                response = new ServerResponseLeaderboardMessage();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if (OnComplete != null) {
                OnComplete(response);
            }
        }
    }
}
