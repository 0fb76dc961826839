/*
 * Loads the regular shop's item packs for the current user and converts each reply pack into an
 * ItemPackRegObject that BuyPack can later send. LoadData subscribes a handler, then sends a
 * GetRegularPackRequest with game id, user id, session id, token and Config.SecretKey taken from
 * OnyxManager. A failed reply is only logged and leaves the previous packs in place. Either
 * outcome reaches the callback if one is given.
 */
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Market.Core.Responses;
using Renvetra.Onyx.Market.Core.Responses.Data;
using System;
using System.Collections.Generic;
using Config = Renvetra.Onyx.Core.Config;

namespace Renvetra.Onyx.Unity.Object
{
    public class RegShopObject
    {
        /// <summary>
        /// Each successful LoadData replaces this list with the packs of that response.
        /// </summary>
        public List<ItemPackRegObject> ItemPacks;

        public RegShopObject()
        {
            ItemPacks = new List<ItemPackRegObject>();
        }

        public void LoadData(Action<ServerResponseMessage> callback)
        {
            Onyx.Central.Core.Requests.Central.Market.GetRegularPackRequest request = new Onyx.Central.Core.Requests.Central.Market.GetRegularPackRequest();
            request.OnComplete += (GetRegularPacksResponse response) =>
            {
                if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                {
                    UnityEngine.Debug.Log("Load item pack data success");

                    // Restarts at 0 on every load, so ids depend only on position in this reply:
                    // the third pack becomes dummy-2.
                    int index = 0;
                    ItemPacks.Clear();
                    foreach (ItemPack iPack in response.ItemPacks)
                    {
                        ItemPackRegObject newPack = new ItemPackRegObject();
                        newPack.Name = iPack.Name;
                        newPack.Desc = iPack.Desc;
                        newPack.ContainedItem = new List<ContainedItems>();
                        // Each pack gets its own lists, so changing them does not touch the
                        // reply's lists. A null list in the reply makes AddRange throw
                        // ArgumentNullException, and the callback is then not called.
                        newPack.ContainedItem.AddRange(iPack.ContainedItem);
                        newPack.ContainedCurrencyGet = new List<CurrencyGets>();
                        newPack.ContainedCurrencyGet.AddRange(iPack.ContainedCurrency);
                        newPack.ContainedPaid = new List<CurrencyPaids>();
                        newPack.ContainedPaid.AddRange(iPack.CurrencyPaid);

                        newPack.IsTimeLimited = iPack.IsTimeLimited;
                        newPack.StartTime = iPack.StartTime;
                        newPack.EndTime = iPack.EndTime;
                        newPack.QtyLimit = iPack.QtyLimit;

                        // Assign dummy data
                        newPack.Id = "dummy-" + index;
                        // This Price is what BuyPack later sends for the pack.
                        newPack.Price = 999;
                        index++;

                        ItemPacks.Add(newPack);
                    }
                }
                else
                {
                    UnityEngine.Debug.Log(string.Format("Load item pack data failed: {0}", response.ErrorCode));
                }

                if (callback != null)
                {
                    callback(response);
                }
            };

            OnyxManager onyx = OnyxManager.Instance;
            request.SendRequest(
                    long.Parse(onyx.GameId),
                    long.Parse(onyx.User.Profile.UserId),
                    onyx.SessionId,
                    onyx._tokenStr,
                    Config.SecretKey
                );
        }
    }
}
