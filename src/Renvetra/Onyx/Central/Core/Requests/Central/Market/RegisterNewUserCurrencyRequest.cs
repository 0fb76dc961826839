/*
 * Posts a wrapped NewUserCurrencyMessage for a user to the market service's
 * RegisterNewUserCurrencyAsync path, then reports the result to OnComplete. Only the base
 * ServerResponseMessage type is decoded, so callers get no payload beyond what that type carries,
 * such as ErrorCode.
 */
using Renvetra.Onyx.Central.Core.Messages;
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Unity.Utils;
using UnityEngine;
using UnityEngine.Events;
using JsonUtility = Renvetra.Onyx.Core.Utils.JsonUtility;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Market {
    public class RegisterNewUserCurrencyRequest
    {
        public UnityAction<ServerResponseMessage> OnComplete;

        private HttpRequest _request;

        public RegisterNewUserCurrencyRequest() {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        public void SendRequest(long gameId, long userId, string apiKey, string sessionId, string token) {
            // This is a literal path on ServerMarketUrl, joined by plain concatenation, and it is
            // not read from a ServerApiUrl property.
            var serverUrl = ServerApiUrl.Instance.ServerMarketUrl + "/v1/api/currencyuser/RegisterNewUserCurrencyAsync";
            var message = new NewUserCurrencyMessage()
            {
                GameId = gameId,
                UserId = userId,
                ApiKey = apiKey,
                SessionId = sessionId,
                Token = token
            };
            // The as cast assumes WrapMessage returns a NewUserCurrencyMessage; a result of any
            // other type would leave message null before the post.
            message = MessageHelper.WrapMessage(message) as NewUserCurrencyMessage;
            _request.DoHttpPostRequest(serverUrl, message);
        }

        private void OnRequestDone() {
            Debug.Log(_request.Output);
            ServerResponseMessage response;
            if (!_request.IsError) {
                // Because the output is decoded into the base ServerResponseMessage, ErrorCode is
                // what callers can rely on inspecting. A null decode result becomes
                // ErrorUnknownResponse.
                response = JsonUtility.Decode<ServerResponseMessage>(_request.Output);
                if (response == null) {
                    response = new ServerResponseMessage();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            } else {
                response = new ServerResponseMessage();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if (OnComplete != null) {
                OnComplete(response);
            }
        }
    }
}
