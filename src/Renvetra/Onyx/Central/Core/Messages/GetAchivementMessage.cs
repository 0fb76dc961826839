/*
 * Achievement requests sent as a signed-in user: the fetch adds nothing to the auth fields, while
 * a progress submit appends the achievement id and then the progress, so its hashed content ends
 * in "|id|progress".
 */
using Renvetra.Onyx.Core.Messages;

namespace Renvetra.Onyx.Central.Core.Messages
{
    public class GetAchivementMessage : AuthMessage
    {
        public GetAchivementMessage() : base() { }
    }

    public class SubmitProgressMessage : AuthMessage
    {
        public SubmitProgressMessage() : base() { }

        public int AchievementId { get; set; }

        public long Progress { get; set; }

        public override string GetConcatenatedContent()
        {
            return base.GetConcatenatedContent() + "|" + AchievementId + "|" + Progress;
        }
    }
}
