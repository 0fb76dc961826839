/*
 * Posts a Facebook id and token for a game to the login endpoint under ServerUrl and passes the
 * decoded FbLoginResponseMessage to OnComplete. Construction wires OnRequestDone to the
 * HttpRequest's completion event, so SendRequest only builds, wraps and posts the message. The
 * reply arrives later through that handler.
 */
using UnityEngine;
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Central.Core.Messages;
using Renvetra.Onyx.Login.Core.Messages;
using Renvetra.Onyx.Login.Core.Responses;
using UnityEngine.Events;
using Renvetra.Onyx.Unity.Utils;
using JsonUtility = Renvetra.Onyx.Core.Utils.JsonUtility;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Login
{
    public class FbLoginRequest
    {
        public UnityAction<FbLoginResponseMessage> OnComplete;

        private HttpRequest _request;

        public FbLoginRequest()
        {
            _request = new HttpRequest();
            _request.OnRequestDone.AddListener(OnRequestDone);
        }

        //Req login
        public void SendRequest(long gameId, string fbid, string fbToken)
        {
            // The path is a literal appended to ServerApiUrl.Instance.ServerUrl, and the message
            // carries no session, token or api key, only the game id and Facebook credentials.
            string url = ServerApiUrl.Instance.ServerUrl + "/v1/api/login/FbLogin/";
            FbLoginMessage message = new FbLoginMessage();
            message.GameId = gameId;
            message.FbId = fbid;
            message.FbToken = fbToken;

            var encodedMessage = MessageHelper.WrapMessage(message) as FbLoginMessage;
            _request.DoHttpPostRequest(url, encodedMessage);
        }

        private void OnRequestDone()
        {
            Debug.Log(_request.Output);

            FbLoginResponseMessage response = null;

            if(!_request.IsError)
            {
                response = JsonUtility.Decode<FbLoginResponseMessage>(_request.Output);
                if (response == null)
                {
                    response = new FbLoginResponseMessage();
                    response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            }
            else
            {
                response = new FbLoginResponseMessage();
                response.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            // The response is never null here, so a listener may read ErrorCode without a null
            // check.
            if(OnComplete != null)
            {
                OnComplete(response);
            }
        }
    }
}
