/*
 * Fetches one leaderboard's data for a user by posting a wrapped message to the leaderboard data
 * endpoint, then hands a typed response to OnComplete. The constructor ties the completion event
 * of the HttpRequest it creates to OnRequestDone. SendRequest builds and posts the message.
 * OnRequestDone later decodes the output, or substitutes an error response when decoding or the
 * transport fails.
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
    public class GetLbDataRequest
    {
        /// <summary>
        /// Set this before calling SendRequest. It is invoked with a non-null response whether the
        /// call succeeds, returns undecodable output or fails in transport.
        /// </summary>
        public UnityAction<ServerResponseGetLeaderboardData> OnComplete;

        private HttpRequest _request;

        public GetLbDataRequest() {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        public void SendRequest(long gameId, long userId, int leaderboardId, string apiKey, string sessionId, string token) {
            // The endpoint path is appended to the base URL by plain string concatenation, with no
            // separator added.
            var serverUrl = ServerApiUrl.Instance.ServerUrl + ServerApiUrl.Instance.LeaderboardGetLeaderboardData;
            var message = new GetLeaderboardDataMessage()
            {
                GameId = gameId,
                UserId = userId,
                LeaderboardId = leaderboardId,
                ApiKey = apiKey,
                SessionId = sessionId,
                Token = token,
            };
            // The as cast assumes WrapMessage returns a GetLeaderboardDataMessage; a result of any
            // other type would leave message null before the post.
            message = MessageHelper.WrapMessage(message) as GetLeaderboardDataMessage;
            _request.DoHttpPostRequest(serverUrl, message);
        }

        private void OnRequestDone() {
            Debug.Log(_request.Output);
            ServerResponseGetLeaderboardData response;
            if (!_request.IsError) {
                response = JsonUtility.Decode<ServerResponseGetLeaderboardData>(_request.Output);
                if (response == null) {
                    response = new ServerResponseGetLeaderboardData();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            } else {
                response = new ServerResponseGetLeaderboardData();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if (OnComplete != null) {
                OnComplete(response);
            }
        }
    }
}
