/*
 * Builds a fixed list of two LeaderboardObject entries locally, both with Id "0" and an empty icon
 * URL, and reports true synchronously; no request is sent. Clearing first keeps the count at two
 * across repeated LoadData calls.
 */
using System.Collections.Generic;

namespace Renvetra.Onyx.Unity.Object
{
    [System.Serializable]
    public class LeaderboardCollection
    {
        public List<LeaderboardObject> Leaderboards;

        public LeaderboardCollection()
        {
            Leaderboards = new List<LeaderboardObject>();
        }

        public void LoadData(System.Action<bool> callback)
        {
            Leaderboards.Clear();
            LeaderboardObject lb = new LeaderboardObject();
            lb.Id = "0";
            lb.Name = "LeaderboardObject num 1";
            lb.IconUrl = string.Empty;
            Leaderboards.Add(lb);

            lb = new LeaderboardObject();
            lb.Id = "0";
            lb.Name = "LeaderboardObject num 2";
            lb.IconUrl = string.Empty;
            Leaderboards.Add(lb);

            if (callback != null)
            {
                callback(true);
            }
        }
    }
}
