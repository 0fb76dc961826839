/*
 * Buys a regular item pack for a user by posting the pack id and price index, with the usual auth
 * fields, to the market shop, and reports a UserRegularPackBoughtResponse through OnComplete. The
 * constructor attaches OnRequestDone to the HttpRequest once, and SendRequest builds, wraps and
 * posts the message. OnRequestDone always hands listeners a non-null response whose ErrorCode is
 * set to ErrorNoConnection or ErrorUnknownResponse when the call or decoding failed.
 */
using UnityEngine;
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Central.Core.Messages;
using Renvetra.Onyx.Login.Core.Responses;
using UnityEngine.Events;
using Renvetra.Onyx.Market.Core.Responses;
using Renvetra.Onyx.Market.Core.Messages;
using JsonUtility = Renvetra.Onyx.Core.Utils.JsonUtility;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Market
{
    public class BuyRegularPackRequest
    {
        public UnityAction<UserRegularPackBoughtResponse> OnComplete;

        private HttpRequest _request;

        public BuyRegularPackRequest()
        {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        public void SendRequest(long gameId, long userId, string sessionId, string token, string apiKey, string packId, int priceIndex)
        {
            // The target is a fixed absolute address, not built from ServerApiUrl, so changing the
            // market host there does not affect this call.
            string url = "https://platform.example/market/v1/api/shop/BuyRegularPack/";
            BuyRegularPackMessage message = new BuyRegularPackMessage();
            message.GameId = gameId;
            message.UserId = userId;
            message.SessionId = sessionId;
            message.ApiKey = apiKey;
            message.Token = token;
            message.ItemPackId = packId;
            message.PriceIndex = priceIndex;

            var encodedMessage = MessageHelper.WrapMessage(message) as BuyRegularPackMessage;
            _request.DoHttpPostRequest(url, encodedMessage);
        }

        private void OnRequestDone()
        {
            Debug.Log(_request.Output);

            UserRegularPackBoughtResponse response = null;

            if(!_request.IsError)
            {
                response = JsonUtility.Decode<UserRegularPackBoughtResponse>(_request.Output);
                if (response == null)
                {
                    response = new UserRegularPackBoughtResponse();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            }
            else
            {
                response = new UserRegularPackBoughtResponse();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            // Without a listener the purchase result is discarded, though the request has still
            // been sent.
            if(OnComplete != null)
            {
                OnComplete(response);
            }
        }
    }
}
