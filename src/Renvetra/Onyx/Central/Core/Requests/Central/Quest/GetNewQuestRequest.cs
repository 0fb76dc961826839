/*
 * Asks the quest service for a new quest, using a bare AuthMessage that carries only game, user
 * and session credentials. The reply is decoded into GetQuestResponses. A failed decode or a
 * transport error becomes a response whose ErrorCode is set locally. Each instance owns one
 * HttpRequest, wired to OnRequestDone in the constructor.
 */
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Quest.Core.Responses;
using UnityEngine;
using UnityEngine.Events;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Quest
{
    /**
     * Class GetNewQuestRequest.
     */
    public class GetNewQuestRequest
    {
        /// <summary>
        /// If it is left null, the result is computed and logged but not delivered.
        /// </summary>
        public UnityAction<GetQuestResponses> OnComplete;
        private HttpRequest _request;

        /**
         * GetNewQuestRequest Constructor
         */
        public GetNewQuestRequest()
        {
            this._request = new HttpRequest();
            this._request.OnRequestDone.AddListener(OnRequestDone);
        }

        /**
        * SendRequest
        */
        public void SendRequest(long gameId, long userId, string apiKey, string sessionId, string token)
        {
            var url = "https://platform.example/quest/v1/api/event/GetNewQuest";
            var message = new AuthMessage();
            message.GameId = gameId;
            message.UserId = userId;
            message.ApiKey = apiKey;
            message.SessionId = sessionId;
            message.Token = token;

            // The wrapped message is what gets posted, not the one filled in above.
            message = MessageHelper.WrapMessage(message) as AuthMessage;

            this._request.DoHttpPostRequest(url, message);
        }

        void OnRequestDone()
        {
            Debug.Log(this._request.Output);
            
            GetQuestResponses data;
            // A transport error skips decoding entirely and becomes ErrorNoConnection.
            if (!this._request.IsError)
            {
                data = Renvetra.Onyx.Core.Utils.JsonUtility.Decode<GetQuestResponses>(this._request.Output);
                // Output that does not decode to an object is reported as ErrorUnknownResponse
                // rather than passed on as null.
                if (data == null)
                {
                    data = new GetQuestResponses();
                    data.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            }
            else
            {
                data = new GetQuestResponses();
                data.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            if (this.OnComplete != null)
            {
                this.OnComplete(data);
            }
        }
    }
}
