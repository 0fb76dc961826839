/*
 * Achievement replies: the list reply carries each achievement's name, description and image URL
 * in MultiData, while the unlock reply holds only the base ErrorCode.
 */
using System.Collections.Generic;
using Renvetra.Onyx.Core.Messages.Responses;

namespace Renvetra.Onyx.Central.Core.Messages.Responses
{
    public class ServerResponseAchievementMessage : ServerResponseMessage
    {
        public ServerResponseAchievementMessage() : base() { }

        public List<AchievementData> MultiData { get; set; }
    }

    public class AchievementData
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }
    }

    public class ServerResponseAchievementUnlockMessage : ServerResponseMessage
    {
        public ServerResponseAchievementUnlockMessage() : base() { }
    }
}
