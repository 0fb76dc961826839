/*
 * Reloads the player's claimed vouchers through GetVoucherClaimedHistoryRequest, using the
 * credentials held by OnyxManager.Instance, and on success fills Vouchers from the reply's
 * MultiData before calling back.
 */
using Renvetra.Onyx.Central.Core.Messages.Responses;
using Renvetra.Onyx.Central.Core.Requests.Central.Voucher;
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Core.Messages.Responses;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Renvetra.Onyx.Unity.Object
{
    /// <summary>
    /// The vouchers the signed-in player has claimed; the list is replaced on each load.
    /// </summary>
    public class VoucherHistory
    {
        public List<VoucherClaimData> Vouchers = new List<VoucherClaimData>();

        public void LoadData(Action<ServerResponseMessage> callback)
        {
            // Emptied before the request goes out, so Vouchers holds nothing while the request is
            // pending or after a failed load.
            Vouchers.Clear();

            GetVoucherClaimedHistoryRequest request = new GetVoucherClaimedHistoryRequest();
            request.OnComplete += (ServerResponseVoucherClaimHistoryMessage response) =>
            {
                if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                {
                    Debug.Log("Load voucher history success");
                    Vouchers.AddRange(response.MultiData);
                }
                else
                {
                    Debug.Log(string.Format("Load voucher history failed: {0}", response.ErrorCode));
                }

                // On success the callback runs after Vouchers has been filled, so it can read the
                // new list; a null callback is skipped.
                if (callback != null)
                {
                    callback(response);
                }
            };

            OnyxManager onyx = OnyxManager.Instance;
            // GameId and UserId are converted with long.Parse, which throws on non-numeric text
            // before the request is sent.
            request.SendRequest(
                    long.Parse(onyx.GameId),
                    long.Parse(onyx.User.Profile.UserId),
                    onyx._apiKey,
                    onyx.SessionId,
                    onyx._tokenStr
                );
        }
    }
}
