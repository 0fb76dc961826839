namespace Renvetra.Onyx.Market.Core.Responses.Data
{
    /// <summary>
    /// What a pack gives (items, currency) and what it costs.
    /// </summary>
    public class ContainedItems
    {
        public int Qty { get; set; }
    }

    public class CurrencyGets
    {
        public long Value { get; set; }

        public long Bonus { get; set; }
    }

    public class CurrencyPaids
    {
        public long Cost { get; set; }

        public long Discount { get; set; }
    }
}
