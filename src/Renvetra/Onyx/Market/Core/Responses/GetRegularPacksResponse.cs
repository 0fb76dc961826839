/*
 * Reply types for the regular shop: the pack list with each pack's contents, currency gains,
 * prices and time window; a purchase reply with no fields of its own; and the player's inventory
 * as item id and quantity pairs. The element types of the three pack lists come from the Data
 * namespace.
 */
using System;
using System.Collections.Generic;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Market.Core.Responses.Data;

namespace Renvetra.Onyx.Market.Core.Responses
{
    public class GetRegularPacksResponse : ServerResponseMessage
    {
        public GetRegularPacksResponse() : base() { }

        public List<ItemPack> ItemPacks { get; set; }
    }

    public class ItemPack
    {
        public string Name { get; set; }

        public string Desc { get; set; }

        /// <summary>
        /// These three lists stay null when the reply omits them.
        /// </summary>
        public List<ContainedItems> ContainedItem { get; set; }

        public List<CurrencyGets> ContainedCurrency { get; set; }

        public List<CurrencyPaids> CurrencyPaid { get; set; }

        public bool IsTimeLimited { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public int QtyLimit { get; set; }
    }

    public class UserRegularPackBoughtResponse : ServerResponseMessage
    {
        public UserRegularPackBoughtResponse() : base() { }
    }

    public class GetUserInventoryResponse : ServerResponseMessage
    {
        public GetUserInventoryResponse() : base() { }

        public List<UserInventory> UserInventories { get; set; }
    }

    public class UserInventory
    {
        public string ItemId { get; set; }

        public int Qty { get; set; }
    }
}
