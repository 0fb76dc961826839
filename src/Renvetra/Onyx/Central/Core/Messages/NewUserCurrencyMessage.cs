/*
 * A message type that adds no fields to AuthMessage and signs exactly the same concatenated
 * content as its base.
 */
using Renvetra.Onyx.Core.Messages;
using UnityEngine;

namespace Renvetra.Onyx.Central.Core.Messages
{
    public class NewUserCurrencyMessage : AuthMessage
    {
        /**
        * NewUserCurrencyMessage Constructor
        */
        public NewUserCurrencyMessage() : base() {}
        
        public override string GetConcatenatedContent()
        {
            return base.GetConcatenatedContent();
        }
    }
}
