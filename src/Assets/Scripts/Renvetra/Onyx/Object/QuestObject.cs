/*
 * Serializable holder for one quest as copied from a server reply by QuestCollection.LoadData; the
 * constructor starts RequiredEvents as an empty list so it is not null.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Renvetra.Onyx.Object
{
    [Serializable]
    public class QuestObject
    {
        public string QuestId;
        public string Desc;
        public string IconUrl;
        public List<ReqEventObject> RequiredEvents;
        public string Reward;
        public bool IsHidden;
        public DateTime EndDate;

        public QuestObject()
        {
            RequiredEvents = new List<ReqEventObject>();
        }
    }
}
