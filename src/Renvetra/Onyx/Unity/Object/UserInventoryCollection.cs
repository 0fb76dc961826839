/*
 * Fetches the current user's inventory and maps each reply entry to a UserInventoryObject that
 * holds its item id and quantity. LoadData subscribes a completion handler, then sends a
 * GetUserInventoryRequest. Its parameters are the game id and user id parsed to long, the session
 * id, the token and Config.SecretKey. A failed reply is logged and leaves the earlier list
 * untouched; the callback receives the reply in either case.
 */
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Market.Core.Responses;
using System;
using System.Collections.Generic;
using Config = Renvetra.Onyx.Core.Config;

namespace Renvetra.Onyx.Unity.Object
{
    /// <summary>
    /// Inventory items from the server. Each successful load replaces the list with the items the
    /// server holds.
    /// </summary>
    public class UserInventoryCollection
    {
        public List<UserInventoryObject> UserInventories;

        public UserInventoryCollection()
        {
            UserInventories = new List<UserInventoryObject>();
        }

        /// <summary>
        /// Load a user inventory
        /// </summary>
        /// <param name="callback">Parameter will be ServerResponseMessage type</param>
        public void LoadData(Action<global::Renvetra.Onyx.Core.Messages.Responses.ServerResponseMessage> callback)
        {
            Onyx.Central.Core.Requests.Central.Market.GetUserInventoryRequest request = new Onyx.Central.Core.Requests.Central.Market.GetUserInventoryRequest();
            request.OnComplete += (GetUserInventoryResponse response) =>
            {
                if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                {
                    UnityEngine.Debug.Log("Load user inventory success");

                    // Clearing happens only after SUCCESS, so readers see the old list while the
                    // request is pending.
                    UserInventories.Clear();
                    foreach (UserInventory item in response.UserInventories)
                    {
                        UserInventoryObject newInv = new UserInventoryObject();
                        newInv.ItemId = item.ItemId;
                        newInv.Qty = item.Qty;
                        UserInventories.Add(newInv);
                    }
                }
                else
                {
                    UnityEngine.Debug.Log(string.Format("Load user inventory failed: {0}", response.ErrorCode));
                }

                if (callback != null)
                {
                    callback(response);
                }
            };

            // long.Parse throws when GameId or the profile's UserId is not a decimal integer; the
            // list is then unchanged and no callback runs.
            request.SendRequest(
                    long.Parse(OnyxManager.Instance.GameId),
                    long.Parse(OnyxManager.Instance.User.Profile.UserId),
                    OnyxManager.Instance.SessionId,
                    OnyxManager.Instance._tokenStr,
                    Config.SecretKey
                );
        }
    }

    /// <summary>
    /// Plain copy of one reply entry: an item id and its quantity.
    /// </summary>
    public class UserInventoryObject
    {
        public string ItemId;
        public int Qty;

        public UserInventoryObject()
        {

        }
    }
}
