/*
 * Fetches a user's profile by posting a wrapped AuthMessage with the game id, user id, session id,
 * token and API key, then delivers the decoded GetUserProfileResponse to OnComplete. Decoding and
 * error substitution follow the same two branches as the other request classes.
 */
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Login.Core.Responses;
using Renvetra.Onyx.Unity.Utils;
using UnityEngine;
using UnityEngine.Events;
using JsonUtility = Renvetra.Onyx.Core.Utils.JsonUtility;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Login {
    public class GetUserProfileRequest
    {
        public UnityAction<GetUserProfileResponse> OnComplete;

        private HttpRequest _request;

        public GetUserProfileRequest() {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        public void SendRequest(long gameId, long userId, string sessionId, string token, string apiKey) {
            // The path is a string literal here rather than a ServerApiUrl property, so changing
            // the endpoint means editing this string. It is still appended to ServerUrl by plain
            // concatenation.
            var serverUrl = ServerApiUrl.Instance.ServerUrl + "/v1/api/login/GetUserProfile/";
            var message = new AuthMessage()
            {
                GameId = gameId,
                UserId = userId,
                SessionId = sessionId,
                ApiKey = apiKey,
                Token = token
            };
            // The as cast keeps the AuthMessage type; a WrapMessage result of any other type would
            // leave message null before posting.
            message = MessageHelper.WrapMessage(message) as AuthMessage;
            _request.DoHttpPostRequest(serverUrl, message);
        }

        private void OnRequestDone() {
            Debug.Log(_request.Output);
            GetUserProfileResponse response;
            if (!_request.IsError) {
                response = JsonUtility.Decode<GetUserProfileResponse>(_request.Output);
                if (response == null) {
                    response = new GetUserProfileResponse();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            } else {
                response = new GetUserProfileResponse();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if (OnComplete != null) {
                OnComplete(response);
            }
        }
    }
}
