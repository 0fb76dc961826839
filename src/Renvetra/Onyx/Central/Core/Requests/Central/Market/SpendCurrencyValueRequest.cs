/*
 * Posts a currency-spend message to the market endpoint and returns the result through OnComplete.
 * SendRequest fills a SpendUserCurrencyMessage, wraps it with MessageHelper and posts it through
 * the instance's own HttpRequest. When that request signals done, OnRequestDone turns the output
 * into a UserCurrencyValueResponse and passes it to OnComplete.
 */
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Market.Core.Messages;
using Renvetra.Onyx.Market.Core.Responses;
using UnityEngine;
using UnityEngine.Events;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Market
{
    /**
     * Class SpendCurrencyValueRequest.
     */
    public class SpendCurrencyValueRequest
    {
        private HttpRequest _request;
        /// <summary>
        /// Assign it before the reply arrives. If it is null, the decoded response is dropped
        /// without notice.
        /// </summary>
        public UnityAction<UserCurrencyValueResponse> OnComplete;

        /**
         * SpendCurrencyValueRequest Constructor
         */
        public SpendCurrencyValueRequest()
        {
            _request = new HttpRequest();
            // Registered once in the constructor, so every post made through this instance ends in
            // OnRequestDone.
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        /**
         * SendRequest
         */
        public void SendRequest(long gameId, long userId, string apiKey, string sessionId, string token,
            string currencyAliasId, long currencyValue)
        {
            var url = "https://platform.example/market/v1/api/currencyuser/SpenUserCurrencyValue";
            var message = new SpendUserCurrencyMessage();
            message.GameId = gameId;
            message.UserId = userId;
            message.ApiKey = apiKey;
            message.SessionId = sessionId;
            message.Token = token;
            message.CurrencyAliasId = currencyAliasId;
            message.CurrencyValue = currencyValue;

            // Wrapping happens after every field is set, so the wrapper sees the final values,
            // including CurrencyValue.
            message = MessageHelper.WrapMessage(message) as SpendUserCurrencyMessage;
            _request.DoHttpPostRequest(url, message);
        }

        void OnRequestDone()
        {
            Debug.Log(_request.Output);
            
            UserCurrencyValueResponse data;
            // There are three outcomes: decoded data, a synthetic ErrorUnknownResponse when
            // decoding yields null, and a synthetic ErrorNoConnection when the HTTP layer reports
            // an error. In all three cases the callback receives a non-null object.
            if (!_request.IsError)
            {
                data = Renvetra.Onyx.Core.Utils.JsonUtility.Decode<UserCurrencyValueResponse>(_request.Output);
                if (data == null)
                {
                    data = new UserCurrencyValueResponse();
                    data.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            }
            else
            {
                data = new UserCurrencyValueResponse();
                data.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if (OnComplete != null)
            {
                OnComplete(data);
            }
        }
    }
}
