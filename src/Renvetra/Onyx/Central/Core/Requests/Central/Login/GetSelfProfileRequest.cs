/*
 * Fetches the signed-in user's own profile by posting a generic AuthMessage to the login
 * GetSelfProfile endpoint, then reports a GetSelfProfileResponse through OnComplete. The
 * HttpRequest is created and its completion listener attached in the constructor, so one instance
 * owns one request channel. OnRequestDone maps a request error to ErrorNoConnection and an
 * undecodable body to ErrorUnknownResponse.
 */
using UnityEngine;
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Central.Core.Messages;
using Renvetra.Onyx.Login.Core.Messages;
using Renvetra.Onyx.Login.Core.Responses;
using UnityEngine.Events;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Unity.Utils;
using JsonUtility = Renvetra.Onyx.Core.Utils.JsonUtility;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Login
{
    public class GetSelfProfileRequest
    {
        public UnityAction<GetSelfProfileResponse> OnComplete;

        private HttpRequest _request;

        public GetSelfProfileRequest()
        {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        /// <summary>
        /// The parameter order here is sessionId, token, apiKey, which differs from the achievement
        /// requests, where apiKey comes before sessionId; swapping these strings still compiles but
        /// sends the wrong credentials.
        /// </summary>
        public void SendRequest(long gameId, long userId, string sessionId, string token, string apiKey)
        {
            string url = ServerApiUrl.Instance.ServerUrl + "/v1/api/login/GetSelfProfile/";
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
            // The raw output is logged before any error check, so failed calls also appear in the
            // log.
            Debug.Log(_request.Output);

            GetSelfProfileResponse response = null;

            if(!_request.IsError)
            {
                response = JsonUtility.Decode<GetSelfProfileResponse>(_request.Output);
                if (response == null)
                {
                    response = new GetSelfProfileResponse();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            }
            else
            {
                response = new GetSelfProfileResponse();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if(OnComplete != null)
            {
                OnComplete(response);
            }
        }
    }
}
