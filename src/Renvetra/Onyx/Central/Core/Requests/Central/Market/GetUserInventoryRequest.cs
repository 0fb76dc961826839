/*
 * Fetches a user's market inventory by posting an AuthMessage with the game, user, session, token
 * and api key, then reports a GetUserInventoryResponse through OnComplete. The constructor
 * subscribes OnRequestDone to the HttpRequest's completion event. That handler always yields a
 * response object, marking it ErrorNoConnection when the request reports an error and
 * ErrorUnknownResponse when the body cannot be decoded.
 */
using UnityEngine;
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Login.Core.Responses;
using UnityEngine.Events;
using Renvetra.Onyx.Market.Core.Responses;
using JsonUtility = Renvetra.Onyx.Core.Utils.JsonUtility;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Market
{
    public class GetUserInventoryRequest
    {
        public UnityAction<GetUserInventoryResponse> OnComplete;

        private HttpRequest _request;

        public GetUserInventoryRequest()
        {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        public void SendRequest(long gameId, long userId, string sessionId, string token, string apiKey)
        {
            // A fixed absolute address is used, as in BuyRegularPackRequest, so ServerApiUrl's
            // market setting has no effect here.
            string url = "https://platform.example/market/v1/api/shop/GetUserInventory/";
            AuthMessage message = new AuthMessage();
            message.GameId = gameId;
            message.UserId = userId;
            message.SessionId = sessionId;
            message.ApiKey = apiKey;
            message.Token = token;

            var encodedMessage = MessageHelper.WrapMessage(message) as AuthMessage;
            _request.DoHttpPostRequest(url, encodedMessage);
        }

        private void OnRequestDone()
        {
            Debug.Log(_request.Output);

            GetUserInventoryResponse response = null;

            // This branch means only that the request reported no error; the server's own
            // ErrorCode still comes from the decoded body.
            if(!_request.IsError)
            {
                response = JsonUtility.Decode<GetUserInventoryResponse>(_request.Output);
                if (response == null)
                {
                    response = new GetUserInventoryResponse();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            }
            else
            {
                response = new GetUserInventoryResponse();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if(OnComplete != null)
            {
                OnComplete(response);
            }
        }
    }
}
