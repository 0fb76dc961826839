/*
 * The market reply carrying the currency id and its resulting value, alongside the standard error
 * code from ServerResponseMessage.
 */
using Renvetra.Onyx.Core.Messages.Responses;
using UnityEngine;

namespace Renvetra.Onyx.Market.Core.Responses
{
    public class UserCurrencyValueResponse : ServerResponseMessage
    {
        /**
         * UserCurrencyValueResponse Constructor
         */
        public UserCurrencyValueResponse() : base() { }

        public string CurrencyId { get; set; }

        public long NewCurrencyValue { get; set; }
    }
}
