/*
 * Manages the leaderboard panel and leaderboard score submission. ShowLeaderboardUI loads the
 * panel prefab from Resources once, caches it, and instantiates a copy. HideLeaderboardUI destroys
 * the copy it tracks. CreateLeaderboard only builds a local object tagged with an id. SendScore
 * builds a SubmitScoreRequest from the manager singleton's game id, user id, session and token
 * plus the configured secret key, and passes the reply to a callback typed as the base response.
 */
using Renvetra.Onyx.Unity.Object;
using System;
using Renvetra.Onyx.Central.Core.Requests.Central.Leaderboard;
using Renvetra.Onyx.Core;
using Renvetra.Onyx.Core.Messages.Responses;
using UnityEngine;

namespace Renvetra.Onyx.Unity
{
    [Serializable]
    public class LeaderboardManager
    {
        private GameObject _leaderboardPanelPrefab;
        private GameObject _leaderboardPanelInstance;

        public void ShowLeaderboardUI()
        {
            if (_leaderboardPanelPrefab == null)
            {
                // The prefab is loaded on the first show only and is reused afterwards.
                _leaderboardPanelPrefab = Resources.Load<GameObject>("Leaderboard/LB Panel");
            }
            // The field keeps only the most recent copy, and that copy is the only one
            // HideLeaderboardUI will destroy.
            this._leaderboardPanelInstance = GameObject.Instantiate(_leaderboardPanelPrefab);
        }

        public void HideLeaderboardUI()
        {
            if (_leaderboardPanelInstance != null)
            {
                GameObject.Destroy(_leaderboardPanelInstance.gameObject);
                // Clearing the reference makes a second hide call do nothing.
                _leaderboardPanelInstance = null;
            }
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {

        }

        public LeaderboardCollection CreateLeaderboards()
        {
            return new LeaderboardCollection();
        }

        public LeaderboardObject CreateLeaderboard(string leaderboardId)
        {
            LeaderboardObject lb = new LeaderboardObject();
            lb.Id = leaderboardId;

            return lb;
        }

        public void SendScore(long score, string leaderboardId, string periodId, System.Action<ServerResponseMessage> callback)
        {
            SubmitScoreRequest request = new SubmitScoreRequest();
            // The specific submit response is handed over as its base ServerResponseMessage. A
            // null callback just ignores it.
            request.OnComplete += delegate(Leaderboard.Core.Messages.Responses.ServerResponseLeaderboardSubmit response)
            {
                if (callback != null)
                    callback(response);
            };

            // long.Parse and int.Parse throw before anything is sent if the game id, user id or
            // leaderboardId is not numeric, for example a leaderboardId of "abc".
            request.SendRequest(long.Parse(OnyxManager.Instance.GameId),
                    long.Parse(OnyxManager.Instance.User.Profile.UserId), int.Parse(leaderboardId), periodId,
                    Core.Config.SecretKey, score, OnyxManager.Instance.SessionId, OnyxManager.Instance._tokenStr);
        }
    }

}
