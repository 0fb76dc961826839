/*
 * Signs a user in with a Google token by posting a wrapped GoogleLoginMessage, then delivers the
 * decoded ServerResponseLoginMessage to OnComplete. Email login and registration use the same
 * response type. The raw output is not logged here.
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
    public class GoogleLoginRequest
    {
        public UnityAction<ServerResponseLoginMessage> OnComplete;

        private HttpRequest _request;

        public GoogleLoginRequest() {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        /// <summary>
        /// googleToken is forwarded as it is; no null or empty check is made before posting.
        /// </summary>
        public void SendRequest(long gameId, string googleToken) {
            var serverUrl = ServerApiUrl.Instance.ServerUrl + ServerApiUrl.Instance.LoginGoogleLogin;
            var message = new GoogleLoginMessage()
            {
                GoogleToken = googleToken,
                GameId = gameId
            };
            message = MessageHelper.WrapMessage(message) as GoogleLoginMessage;
            _request.DoHttpPostRequest(serverUrl, message);
        }

        private void OnRequestDone() {
            ServerResponseLoginMessage response;
            if (!_request.IsError) {
                // A decoded response reaches the subscriber unchanged, together with whatever
                // ErrorCode it carries. Only a null result is replaced with ErrorUnknownResponse.
                response = JsonUtility.Decode<ServerResponseLoginMessage>(_request.Output);
                if (response == null) {
                    response = new ServerResponseLoginMessage();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            } else {
                response = new ServerResponseLoginMessage();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if (OnComplete != null) {
                OnComplete(response);
            }
        }
    }
} 
