namespace Renvetra.Onyx.Market.Core.Responses.Data
{
    /// <summary>
    /// What a pack gives (items, currency) and what it costs.
    /// </summary>
    public class ContainedItems
    {
        public string ItemId { get; set; }

        public int Qty { get; set; }
    }

    public class CurrencyGets
    {
        public string CurrencyId { get; set; }

        public long Value { get; set; }

        public long Bonus { get; set; }
    }

    public class CurrencyPaids
    {
        public string CurrencyId { get; set; }

        public long Cost { get; set; }

        public long Discount { get; set; }
    }
}
