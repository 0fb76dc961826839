/*
 * Builds the hashed content of a quest event report from the base content followed by every batch
 * entry, in array order.
 */
using Renvetra.Onyx.Core.Messages;

namespace Renvetra.Onyx.Quest.Core.Messages
{
    /// <summary>
    /// Reports game events; the server counts them towards the quests that require them.
    /// </summary>
    public class SendEventMessage : AuthMessage
    {
        public SendEventMessage() : base() { }

        public EventBatchData[] EventBatch { get; set; }

        public override string GetConcatenatedContent()
        {
            string content = base.GetConcatenatedContent();
            // A null batch leaves just the base content; entries ("a", 2) and ("b", 1) append
            // "|a|2|b|1".
            if (EventBatch != null)
            {
                foreach (EventBatchData data in EventBatch)
                {
                    content += "|" + data.EventId + "|" + data.Count;
                }
            }
            return content;
        }
    }

    public class EventBatchData
    {
        public string EventId { get; set; }

        public int Count { get; set; }
    }
}
