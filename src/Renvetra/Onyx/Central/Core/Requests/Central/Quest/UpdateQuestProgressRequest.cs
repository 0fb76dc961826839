/*
 * Sends a batch of quest events to the quest service's SendEvent endpoint and delivers the reply
 * as a QuestProgressResponse. SendRequest copies the credentials and the caller's EventBatch into
 * a SendEventMessage, wraps it and posts it. OnRequestDone then maps the HTTP outcome to decoded
 * data or to a locally built error response before invoking OnComplete.
 */
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Quest.Core.Messages;
using Renvetra.Onyx.Quest.Core.Responses;
using UnityEngine;
using UnityEngine.Events;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Quest
{
    /**
     * Class UpdateQuestProgressRequest.
     */
    public class UpdateQuestProgressRequest
    {
        /// <summary>
        /// Called exactly once per completed request, provided a handler is attached by then.
        /// </summary>
        public UnityAction<QuestProgressResponse> OnComplete;
        private HttpRequest _request;

        /**
         * UpdateQuestProgressRequest Constructor
         */
        public UpdateQuestProgressRequest()
        {
            this._request = new HttpRequest();
            this._request.OnRequestDone.AddListener(OnRequestDone);
        }

        /**
        * SendRequest
        */
        public void SendRequest(long gameId, long userId, string apiKey, string sessionId, string token,
            EventBatchData[] EventBatch)
        {
            var url = "https://platform.example/quest/v1/api/event/SendEvent";
            var message = new SendEventMessage();
            message.GameId = gameId;
            message.UserId = userId;
            message.ApiKey = apiKey;
            message.SessionId = sessionId;
            message.Token = token;
            // The array reference is stored as given, so changing the array before the post is
            // made changes what is sent.
            message.EventBatch = EventBatch;

            message = MessageHelper.WrapMessage(message) as SendEventMessage;
            this._request.DoHttpPostRequest(url, message);
        }

        void OnRequestDone()
        {
            Debug.Log(this._request.Output);
            
            QuestProgressResponse data;
            // A successful transport with output that cannot be decoded yields
            // ErrorUnknownResponse. A transport failure yields ErrorNoConnection.
            if (!this._request.IsError)
            {
                data = Renvetra.Onyx.Core.Utils.JsonUtility.Decode<QuestProgressResponse>(this._request.Output);
                if (data == null)
                {
                    data = new QuestProgressResponse();
                    data.ErrorCode = (int) EventCode.ErrorUnknownResponse;
                }
            }
            else
            {
                data = new QuestProgressResponse();
                data.ErrorCode = (int) EventCode.ErrorNoConnection;
            }

            // Delivery is skipped when nobody has subscribed.
            if (this.OnComplete != null)
            {
                this.OnComplete(data);
            }
        }
    }
}
