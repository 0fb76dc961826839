/*
 * Reply types for the leaderboard requests, each extending ServerResponseMessage: the
 * leaderboard's name, icon and period dates; one page of ranks; a high-score reply with no fields
 * of its own; and a submission result carrying HighScore and Rank. Three of them carry a PeriodId.
 */
using System;
using System.Collections.Generic;
using Renvetra.Onyx.Core.Messages.Responses;

namespace Renvetra.Onyx.Leaderboard.Core.Messages.Responses
{
    public class ServerResponseGetLeaderboardData : ServerResponseMessage
    {
        public ServerResponseGetLeaderboardData() : base() { }

        public string LeaderboardName { get; set; }

        public string IconUrl { get; set; }

        public string PeriodId { get; set; }

        public DateTime EndDate { get; set; }

        public DateTime NextStartDate { get; set; }
    }

    /// <summary>
    /// One page of ranks plus the caller's own rank and score; YourRank is 0 without a score.
    /// </summary>
    public class ServerResponseLeaderboardMessage : ServerResponseMessage
    {
        public ServerResponseLeaderboardMessage() : base() { }

        public long YourRank { get; set; }

        public long YourScore { get; set; }

        public string PeriodId { get; set; }

        /// <summary>
        /// Stays null when the reply leaves the list out, so check it before iterating.
        /// </summary>
        public List<LeaderboardRankData> LeaderboardPageData { get; set; }
    }

    public class LeaderboardRankData
    {
        public long UserId { get; set; }

        public long No { get; set; }

        public long Score { get; set; }
    }

    public class ServerResponseGetHiScore : ServerResponseMessage
    {
        public ServerResponseGetHiScore() : base() { }
    }

    public class ServerResponseLeaderboardSubmit : ServerResponseMessage
    {
        public ServerResponseLeaderboardSubmit() : base() { }

        public long HighScore { get; set; }

        public long Rank { get; set; }

        public string PeriodId { get; set; }
    }
}
