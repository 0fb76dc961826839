/*
 * Notification interface with subscription, tag and posting methods whose bodies are all empty, so
 * every call returns without effect and no call order or Init step is needed.
 */
using System.Collections.Generic;

namespace Renvetra.Onyx.Unity
{
    public class NotificationManager
    {
        public NotificationManager()
        {

        }

        public void Init()
        {
        }

        public void SetSubscription(bool enable)
        {
        }

        public void AddTag(string key, string value)
        {
        }

        public void AddTags(Dictionary<string, string> tags)
        {
        }

        public void RemoveTag(string key)
        {
        }

        public void RemoveTags(List<string> keys)
        {
        }

        public void PostNotification(List<string> recipientUserIds, string templateId)
        {
        }
    }
}
