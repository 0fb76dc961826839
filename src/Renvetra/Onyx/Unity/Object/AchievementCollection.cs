/*
 * Loads the achievement list for the current user from the server into Achievements. LoadData
 * clears the list, subscribes a handler and sends a GetAchievementRequest with
 * OnyxManager.Instance's game id, user id, API key, session id and token. On SUCCESS the handler
 * builds one AchievementObject per entry of MultiData; on any other code it logs the error. Either
 * way the reply goes to the callback if one is supplied.
 */
using Renvetra.Onyx.Central.Core.Messages.Responses;
using Renvetra.Onyx.Central.Core.Requests.Central.Achievement;
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Unity;
using System.Collections.Generic;
using UnityEngine;

namespace Renvetra.Onyx.Unity.Object
{
    [System.Serializable]
    public class AchievementCollection
    {
        public List<AchievementObject> Achievements;

        public AchievementCollection()
        {
            Achievements = new List<AchievementObject>();
        }

        public void LoadData(System.Action<ServerResponseMessage> callback)
        {
            // Cleared up front, so a pending or failed load leaves the list empty.
            Achievements.Clear();

            GetAchievementRequest request = new GetAchievementRequest();
            request.OnComplete += (ServerResponseAchievementMessage response) =>
            {
                if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                {
                    Debug.Log(string.Format("Load achievement data success"));

                    int index = 0;
                    foreach (var ach in response.MultiData)
                    {
                        AchievementObject newAch = new AchievementObject();
                        // Ids come from position in the reply, not from the server: the first
                        // entry is achievement-0, the second achievement-1. Progress is left at 0.
                        newAch.Id = "achievement-" + index;
                        newAch.Name = ach.Name;
                        newAch.Description = ach.Description;
                        newAch.ImageUrl = ach.ImageUrl;

                        Achievements.Add(newAch);

                        index++;
                    }
                }
                else
                {
                    Debug.Log(string.Format("Load achievement data failed: {0}", response.ErrorCode));
                }

                if (callback != null)
                {
                    callback(response);
                }
            };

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
