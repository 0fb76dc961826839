/*
 * Checks a session for a game by posting a wrapped AuthMessage that holds only the game and
 * session ids, then passes the decoded ServerResponseCheckSessionMessage to OnComplete. The
 * constructor subscribes the completion handler once, so one instance can send repeatedly and
 * report through the same callback.
 */
using Renvetra.Onyx.Central.Core.Messages;
using Renvetra.Onyx.Central.Core.Messages.Responses;
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Unity.Utils;
using UnityEngine;
using UnityEngine.Events;
using JsonUtility = Renvetra.Onyx.Core.Utils.JsonUtility;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Login {
    public class CheckSessionRequest
    {
        public UnityAction<ServerResponseCheckSessionMessage> OnComplete;

        private HttpRequest _request;

        public CheckSessionRequest() {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        public void SendRequest(long gameId, string sessionId) {
            var serverUrl = ServerApiUrl.Instance.ServerUrl + ServerApiUrl.Instance.LoginCheckSession;
            // Only GameId and SessionId are set, so the other AuthMessage fields stay unset for
            // this call. GetUserProfileRequest, by contrast, also fills in the user id, token and
            // API key.
            var message = new AuthMessage()
            {
                GameId = gameId,
                SessionId = sessionId
            };
            message = MessageHelper.WrapMessage(message) as AuthMessage;
            _request.DoHttpPostRequest(serverUrl, message);
        }

        private void OnRequestDone() {
            Debug.Log(_request.Output);
            ServerResponseCheckSessionMessage response;
            if (!_request.IsError) {
                response = JsonUtility.Decode<ServerResponseCheckSessionMessage>(_request.Output);
                if (response == null) {
                    response = new ServerResponseCheckSessionMessage();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            } else {
                // Reached when HttpRequest reports IsError. The output is ignored and
                // ErrorNoConnection is reported instead.
                response = new ServerResponseCheckSessionMessage();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if (OnComplete != null) {
                OnComplete(response);
            }
        }
    }
}
