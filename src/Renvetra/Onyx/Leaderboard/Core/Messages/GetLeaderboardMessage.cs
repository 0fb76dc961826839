/*
 * Leaderboard request messages, each adding its own fields to the parent's concatenated content
 * with a "|" before each field, so the hash that MessageHelper.WrapMessage computes covers them in
 * this fixed order.
 */
using Renvetra.Onyx.Core.Messages;

namespace Renvetra.Onyx.Leaderboard.Core.Messages
{
    public class GetLeaderboardDataMessage : AuthMessage
    {
        public GetLeaderboardDataMessage() : base() { }

        public int LeaderboardId { get; set; }

        public override string GetConcatenatedContent()
        {
            return base.GetConcatenatedContent() + "|" + LeaderboardId;
        }
    }

    /// <summary>
    /// Page is 1-based; GetUserHighestScore leaves it 0.
    /// </summary>
    public class GetLeaderboardMessage : GetLeaderboardDataMessage
    {
        public GetLeaderboardMessage() : base() { }

        public int Page { get; set; }

        public long LeaderboardType { get; set; }

        public override string GetConcatenatedContent()
        {
            // With LeaderboardId 7, Page 2 and LeaderboardType 1, the text added after the base
            // content is "|7|2|1".
            return base.GetConcatenatedContent() + "|" + Page + "|" + LeaderboardType;
        }
    }

    public class SubmitScoreMessage : GetLeaderboardDataMessage
    {
        public SubmitScoreMessage() : base() { }

        public string PeriodId { get; set; }

        public long Score { get; set; }

        public override string GetConcatenatedContent()
        {
            // A null PeriodId adds nothing between its separators, so LeaderboardId 7 and Score
            // 500 give "|7||500".
            return base.GetConcatenatedContent() + "|" + PeriodId + "|" + Score;
        }
    }
}
