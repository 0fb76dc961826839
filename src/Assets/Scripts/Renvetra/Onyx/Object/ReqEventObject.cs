/*
 * Serializable pair of an event id and the count a quest requires of it.
 */
using System;

namespace Assets.Scripts.Renvetra.Onyx.Object
{
    [Serializable]
    public class ReqEventObject
    {
        public string EventId;
        public int EventCount;

        public ReqEventObject()
        {

        }
    }
}
