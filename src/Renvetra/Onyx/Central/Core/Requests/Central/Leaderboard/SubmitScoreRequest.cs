/*
 * Submits a score for a user to one leaderboard period by posting a wrapped SubmitScoreMessage,
 * then reports the decoded ServerResponseLeaderboardSubmit through OnComplete. The flow matches
 * the other request classes. The constructor hooks OnRequestDone, SendRequest posts the message,
 * and the completion handler decodes the output or substitutes an error response.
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
    public class SubmitScoreRequest
    {
        public UnityAction<ServerResponseLeaderboardSubmit> OnComplete;

        private HttpRequest _request;

        public SubmitScoreRequest() {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        /// <summary>
        /// periodId is a string and score is a long. Both go into the message untouched, and
        /// neither is validated in this class.
        /// </summary>
        public void SendRequest(long gameId, long userId, int leaderboardId, string periodId, string apiKey, long score, string sessionId, string token) {
            var serverUrl = ServerApiUrl.Instance.ServerUrl + ServerApiUrl.Instance.LeaderboardSubmitScore;
            var message = new SubmitScoreMessage()
            {
                GameId = gameId,
                UserId = userId,
                LeaderboardId = leaderboardId,
                PeriodId = periodId,
                ApiKey = apiKey,
                Score = score,
                SessionId = sessionId,
                Token = token
            };
            message = MessageHelper.WrapMessage(message) as SubmitScoreMessage;
            _request.DoHttpPostRequest(serverUrl, message);
        }

        private void OnRequestDone() {
            // The raw server output is written to the Unity log before any decoding, including
            // when the request reports an error.
            Debug.Log(_request.Output);
            ServerResponseLeaderboardSubmit response;
            if (!_request.IsError) {
                response = JsonUtility.Decode<ServerResponseLeaderboardSubmit>(_request.Output);
                // A null decode result becomes a new response with ErrorUnknownResponse.
                // Subscribers can therefore check ErrorCode instead of testing for null.
                if (response == null) {
                    response = new ServerResponseLeaderboardSubmit();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            } else {
                response = new ServerResponseLeaderboardSubmit();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if (OnComplete != null) {
                OnComplete(response);
            }
        }
    }
}
