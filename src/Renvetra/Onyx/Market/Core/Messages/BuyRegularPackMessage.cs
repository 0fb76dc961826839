using Renvetra.Onyx.Core.Messages;

namespace Renvetra.Onyx.Market.Core.Messages
{
    /// <summary>
    /// Also sent without a pack to list the regular shop.
    /// </summary>
    public class BuyRegularPackMessage : AuthMessage
    {
        public BuyRegularPackMessage() : base() { }

        public string ItemPackId { get; set; }

        public int PriceIndex { get; set; }

        public override string GetConcatenatedContent()
        {
            return base.GetConcatenatedContent() + "|" + ItemPackId + "|" + PriceIndex;
        }
    }
}
