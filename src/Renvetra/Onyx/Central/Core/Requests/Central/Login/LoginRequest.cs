/*
 * Logs a user in with email and password by posting a wrapped LoginMessage to the login endpoint,
 * then passes the decoded ServerResponseLoginMessage to OnComplete. It shares its response type
 * and handler shape with RegisterRequest and GoogleLoginRequest, and differs only in the message
 * and the endpoint.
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
    public class LoginRequest
    {
        public UnityAction<ServerResponseLoginMessage> OnComplete;

        private HttpRequest _request;

        public LoginRequest() {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        /// <summary>
        /// Email and password are copied into the message unchanged; nothing here trims or
        /// validates them.
        /// </summary>
        public void SendRequest(long gameId, string email, string password) {
            var serverUrl = ServerApiUrl.Instance.ServerUrl + ServerApiUrl.Instance.LoginLogin;
            var message = new LoginMessage()
            {
                GameId = gameId,
                Email = email,
                Password = password,
            };
            message = MessageHelper.WrapMessage(message) as LoginMessage;
            _request.DoHttpPostRequest(serverUrl, message);
        }

        /// <summary>
        /// This handler does not write the raw output to the Unity log.
        /// </summary>
        private void OnRequestDone() {
            ServerResponseLoginMessage response;
            if (!_request.IsError) {
                response = JsonUtility.Decode<ServerResponseLoginMessage>(_request.Output);
                if (response == null) {
                    response = new ServerResponseLoginMessage();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            } else {
                response = new ServerResponseLoginMessage();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            // Every branch above leaves a non-null response, so subscribers need no null check.
            if (OnComplete != null) {
                OnComplete(response);
            }
        }
    }
} 
