/*
 * A spend request that appends the alias and amount to the base content, so alias "x" and value 50
 * give base + "|x|50".
 */
using Renvetra.Onyx.Core.Messages;
using UnityEngine;

namespace Renvetra.Onyx.Market.Core.Messages
{
	public class SpendUserCurrencyMessage : AuthMessage
	{
		/**
		* SpendUserCurrencyMessage Constructor
		*/
		public SpendUserCurrencyMessage() : base() {}

		public string CurrencyAliasId { get; set; }

		public long CurrencyValue { get; set; }

		public override string GetConcatenatedContent()
		{
			return base.GetConcatenatedContent() + "|" + CurrencyAliasId + "|" + CurrencyValue;
		}
	}
}
