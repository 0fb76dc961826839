/*
 * Requests the list of regular item packs from the market service under
 * ServerApiUrl.Instance.ServerMarketUrl and reports a GetRegularPacksResponse through OnComplete.
 * The HttpRequest and its completion listener are set up in the constructor, and SendRequest posts
 * a wrapped message. OnRequestDone converts the result into a response that is never null, using
 * ErrorNoConnection for a failed call and ErrorUnknownResponse for a body that does not decode.
 */
using UnityEngine;
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Central.Core.Messages;
using Renvetra.Onyx.Login.Core.Responses;
using UnityEngine.Events;
using Renvetra.Onyx.Market.Core.Messages;
using Renvetra.Onyx.Market.Core.Responses;
using Renvetra.Onyx.Unity.Utils;
using JsonUtility = Renvetra.Onyx.Core.Utils.JsonUtility;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Market
{
    public class GetRegularPackRequest
    {
        public UnityAction<GetRegularPacksResponse> OnComplete;

        private HttpRequest _request;

        public GetRegularPackRequest()
        {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        /// <summary>
        /// Parameters follow the same order as GetUserInventoryRequest and GetSelfProfileRequest:
        /// sessionId, token, then apiKey.
        /// </summary>
        public void SendRequest(long gameId, long userId, string sessionId, string token, string apiKey)
        {
            string url = ServerApiUrl.Instance.ServerMarketUrl + "/v1/api/RegularShop/GetRegularPack/";
            // The buy message type is reused here with only the auth fields filled, so ItemPackId
            // and PriceIndex keep their defaults.
            BuyRegularPackMessage message = new BuyRegularPackMessage();
            message.GameId = gameId;
            message.UserId = userId;
            message.SessionId = sessionId;
            message.ApiKey = apiKey;
            message.Token = token;

            var encodedMessage = MessageHelper.WrapMessage(message) as BuyRegularPackMessage;
            _request.DoHttpPostRequest(url, encodedMessage);
        }

        private void OnRequestDone()
        {
            Debug.Log(_request.Output);

            GetRegularPacksResponse response = null;

            if(!_request.IsError)
            {
                response = JsonUtility.Decode<GetRegularPacksResponse>(_request.Output);
                if (response == null)
                {
                    response = new GetRegularPacksResponse();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            }
            else
            {
                response = new GetRegularPacksResponse();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if(OnComplete != null)
            {
                OnComplete(response);
            }
        }
    }
}
