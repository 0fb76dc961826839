/*
 * Serializable regular shop pack, as filled by RegShopObject.LoadData, with its contents, currency
 * lists, optional time window and quantity limit. BuyPack sends a BuyRegularPackRequest for this
 * pack's Id and Price, logs whether the reply's ErrorCode was SUCCESS, and passes the typed reply
 * to the callback if one is given.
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
    [System.Serializable]
    public class ItemPackRegObject
    {
        public string Id;
        /// <summary>
        /// Sent as-is by BuyPack; RegShopObject sets it itself rather than reading it from the
        /// reply.
        /// </summary>
        public int Price;
        public string Name;
        public string Desc;

        public List<ContainedItems> ContainedItem;
        public List<CurrencyGets> ContainedCurrencyGet;
        public List<CurrencyPaids> ContainedPaid;

        /// <summary>
        /// Copied from the reply; BuyPack does not consult these or QtyLimit before sending.
        /// </summary>
        public bool IsTimeLimited;
        public DateTime StartTime;
        public DateTime EndTime;
        public int QtyLimit;

        public ItemPackRegObject()
        {

        }

        /// <summary>
        /// Buy request.
        /// </summary>
        /// <param name="callback">Parameter will be UserRegularPackBoughtResponse type</param>
        public void BuyPack(System.Action<UserRegularPackBoughtResponse> callback)
        {
            Onyx.Central.Core.Requests.Central.Market.BuyRegularPackRequest request = new Onyx.Central.Core.Requests.Central.Market.BuyRegularPackRequest();
            request.OnComplete += (UserRegularPackBoughtResponse response) =>
            {
                if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                {
                    UnityEngine.Debug.Log("Buy pack success");
                }
                else
                {
                    UnityEngine.Debug.Log(string.Format("Buy pack failed: {0}", response.ErrorCode));
                }

                if (callback != null)
                {
                    callback(response);
                }
            };

            // The parameter order here is session id, token, then Config.SecretKey, unlike the
            // key-before-session order of the currency requests in MarketManager.
            request.SendRequest(
                    long.Parse(OnyxManager.Instance.GameId),
                    long.Parse(OnyxManager.Instance.User.Profile.UserId),
                    OnyxManager.Instance.SessionId,
                    OnyxManager.Instance._tokenStr,
                    Config.SecretKey,
                    Id,
                    Price
                );
        }
    }
}
