/*
 * Fetches the player's active quests from the server and turns each reply entry into a QuestObject
 * that holds ReqEventObject copies of its required events. LoadData empties Quests, subscribes a
 * completion handler, then sends a GetNewQuestRequest built from OnyxManager.Instance's game id,
 * user id, API key, session id and token. The handler copies data only when ErrorCode is SUCCESS
 * and logs the outcome either way. It passes the reply to the caller's callback whenever one is
 * given.
 */
using System;
using System.Collections.Generic;
using Renvetra.Onyx.Central.Core.Requests.Central.Quest;
using Renvetra.Onyx.Quest.Core.Responses;
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Unity;
using UnityEngine;

namespace Assets.Scripts.Renvetra.Onyx.Object
{
    [Serializable]
    public class QuestCollection
    {
        /// <summary>
        /// Filled only by LoadData, so it stays empty from construction until a successful reply
        /// arrives.
        /// </summary>
        public List<QuestObject> Quests;

        public QuestCollection()
        {
            Quests = new List<QuestObject>();
        }

        public void LoadData(Action<ServerResponseMessage> callback)
        {
            // Cleared before the request is sent, so the list is empty while the request is
            // pending and stays empty after a failed reply.
            Quests.Clear();

            GetNewQuestRequest request = new GetNewQuestRequest();
            request.OnComplete += (GetQuestResponses response) =>
                {
                    if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                    {
                        Debug.Log(string.Format("Load quest data success"));

                        foreach(QuestData quest in response.ActiveQuests)
                        {
                            QuestObject newQuest = new QuestObject();
                            newQuest.QuestId = quest.QuestId;
                            newQuest.Desc = quest.Desc;
                            newQuest.IconUrl = quest.IconUrl;
                            newQuest.RequiredEvents = new List<ReqEventObject>();
                            // Each required event is copied into a new ReqEventObject, so the
                            // quest holds its own list rather than the reply's objects.
                            foreach(ReqEvent reqEvent in quest.RequiredEvents)
                            {
                                ReqEventObject newReqEvent = new ReqEventObject();
                                newReqEvent.EventId = reqEvent.EventId;
                                newReqEvent.EventCount = reqEvent.EventCount;
                                newQuest.RequiredEvents.Add(newReqEvent);
                            }
                            newQuest.Reward = quest.Reward;
                            newQuest.IsHidden = quest.IsHidden;
                            newQuest.EndDate = quest.EndDate;

                            Quests.Add(newQuest);
                        }
                    }
                    else
                    {
                        Debug.Log(string.Format("Load quest data failed: {0}", response.ErrorCode));
                    }

                    if (callback != null)
                    {
                        callback(response);
                    }
                };

            // GameId and Profile.UserId must be decimal integer strings; otherwise long.Parse
            // throws before any request is sent, and Quests has already been cleared.
            request.SendRequest(
                    long.Parse(OnyxManager.Instance.GameId),
                    long.Parse(OnyxManager.Instance.User.Profile.UserId),
                    OnyxManager.Instance._apiKey,
                    OnyxManager.Instance.SessionId,
                    OnyxManager.Instance._tokenStr
                );
        }
    }
}
