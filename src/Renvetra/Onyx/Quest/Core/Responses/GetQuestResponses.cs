/*
 * Quest replies: a list of active quests, where each quest names the events and counts it requires
 * along with its reward text, hidden flag and end date, and a progress reply that adds no fields
 * to ServerResponseMessage.
 */
using System;
using System.Collections.Generic;
using Renvetra.Onyx.Core.Messages.Responses;

namespace Renvetra.Onyx.Quest.Core.Responses
{
    public class GetQuestResponses : ServerResponseMessage
    {
        public GetQuestResponses() : base() { }

        public List<QuestData> ActiveQuests { get; set; }
    }

    public class QuestData
    {
        public string QuestId { get; set; }

        public string Desc { get; set; }

        public string IconUrl { get; set; }

        public List<ReqEvent> RequiredEvents { get; set; }

        public string Reward { get; set; }

        public bool IsHidden { get; set; }

        public DateTime EndDate { get; set; }
    }

    public class ReqEvent
    {
        public string EventId { get; set; }

        public int EventCount { get; set; }
    }

    public class QuestProgressResponse : ServerResponseMessage
    {
        public QuestProgressResponse() : base() { }
    }
}
