/*
 * Reads a user's value for one currency from the market service by posting a wrapped
 * GetUserCurrencyValueMessage, then delivers the decoded UserCurrencyValueResponse to OnComplete.
 * It targets ServerMarketUrl rather than ServerUrl, so the market base address is set separately
 * from the login and leaderboard addresses.
 */
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Market.Core.Messages;
using Renvetra.Onyx.Market.Core.Responses;
using Renvetra.Onyx.Unity.Utils;
using UnityEngine;
using UnityEngine.Events;
using JsonUtility = Renvetra.Onyx.Core.Utils.JsonUtility;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Market {
    public class GetCurrencyValueRequest
    {
        public UnityAction<UserCurrencyValueResponse> OnComplete;

        private HttpRequest _request;

        public GetCurrencyValueRequest() {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        public void SendRequest(long gameId, long userId, string apiKey, string sessionId, string token, string currencyAliasId) {
            // The literal path is appended to ServerMarketUrl with no separator inserted; the
            // literal supplies its own leading slash.
            var serverUrl = ServerApiUrl.Instance.ServerMarketUrl + "/v1/api/currencyuser/GetCurrencyValue";
            var message = new GetUserCurrencyValueMessage()
            {
                GameId = gameId,
                UserId = userId,
                ApiKey = apiKey,
                SessionId = sessionId,
                Token = token,
                CurrencyAliasId = currencyAliasId
            };
            message = MessageHelper.WrapMessage(message) as GetUserCurrencyValueMessage;
            _request.DoHttpPostRequest(serverUrl, message);
        }

        private void OnRequestDone() {
            // The raw market response is logged before decoding, on success and on failure alike.
            Debug.Log(_request.Output);
            UserCurrencyValueResponse response;
            if (!_request.IsError) {
                response = JsonUtility.Decode<UserCurrencyValueResponse>(_request.Output);
                if (response == null) {
                    response = new UserCurrencyValueResponse();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            } else {
                response = new UserCurrencyValueResponse();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            // Subscribers get a non-null response in all three outcomes: decoded output,
            // undecodable output and failed transport.
            if (OnComplete != null) {
                OnComplete(response);
            }
        }
    }
}
