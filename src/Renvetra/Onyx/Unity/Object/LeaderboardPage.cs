/*
 * Serializable containers for leaderboard rank data: a page holds a list of rows, and each row
 * holds a rank number, a score and a player profile filled by LeaderboardObject.LoadPage.
 */
using System;
using System.Collections.Generic;

namespace Renvetra.Onyx.Unity.Object
{
    [System.Serializable]
    public class LeaderboardPage
    {
        public List<LeaderboardRow> Rows;

        public LeaderboardPage()
        {
            Rows = new List<LeaderboardRow>();
        }
    }

    [System.Serializable]
    public class LeaderboardRow
    {
        public long Number;
        public long Score;
        public PlayerProfile Profile;

        public LeaderboardRow()
        {
        }
    }
}
