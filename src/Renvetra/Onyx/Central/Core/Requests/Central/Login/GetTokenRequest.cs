/*
 * Requests a token for a session by posting a wrapped GetTokenMessage carrying the game and
 * session ids, then delivers the decoded ServerResponseGetTokenMessage to OnComplete. The
 * constructor registers the handler once.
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
    public class GetTokenRequest
    {
        public UnityAction<ServerResponseGetTokenMessage> OnComplete;

        private HttpRequest _request;

        public GetTokenRequest() {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        public void SendRequest(long gameId, string sessionId) {
            var serverUrl = ServerApiUrl.Instance.ServerUrl + ServerApiUrl.Instance.LoginGetToken;
            var message = new GetTokenMessage()
            {
                GameId = gameId,
                SessionId = sessionId
            };
            message = MessageHelper.WrapMessage(message) as GetTokenMessage;
            _request.DoHttpPostRequest(serverUrl, message);
        }

        /// <summary>
        /// Unlike the leaderboard and market requests, this handler does not write the raw output
        /// to the Unity log before decoding.
        /// </summary>
        private void OnRequestDone() {
            ServerResponseGetTokenMessage response;
            // Two failure paths are kept apart. IsError means the request itself failed and yields
            // ErrorNoConnection, while a null decode of returned output yields
            // ErrorUnknownResponse.
            if (!_request.IsError) {
                response = JsonUtility.Decode<ServerResponseGetTokenMessage>(_request.Output);
                if (response == null) {
                    response = new ServerResponseGetTokenMessage();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            } else {
                response = new ServerResponseGetTokenMessage();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            // OnComplete is a plain delegate field, so callers set it or combine delegates with
            // +=. If it is empty the response is discarded.
            if (OnComplete != null) {
                OnComplete(response);
            }
        }
    }
}
