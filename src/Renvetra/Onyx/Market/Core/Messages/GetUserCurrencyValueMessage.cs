/*
 * A request for one currency balance. It appends "|" and CurrencyAliasId to the signed content,
 * and a null alias leaves a trailing pipe.
 */
using Renvetra.Onyx.Core.Messages;
using UnityEngine;

namespace Renvetra.Onyx.Market.Core.Messages
{
    public class GetUserCurrencyValueMessage : AuthMessage
    {
        /**
        * GetUserCurrencyValueMessage Constructor
        */
        public GetUserCurrencyValueMessage() : base() {}
        
        public string CurrencyAliasId { get; set; }
        
        public override string GetConcatenatedContent()
        {
            return base.GetConcatenatedContent() + "|" + CurrencyAliasId;
        }
    }
}
