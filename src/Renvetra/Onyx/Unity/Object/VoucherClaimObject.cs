/*
 * Claims a voucher through ClaimRequest, using the game id, player id, key, session and token read
 * from OnyxManager.Instance; the completion handler logs the outcome and then passes the reply to
 * the caller's callback.
 */
using Renvetra.Onyx.Central.Core.Messages.Responses;
using Renvetra.Onyx.Central.Core.Requests.Central.Voucher;
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Core.Messages.Responses;
using System;
using UnityEngine;

namespace Renvetra.Onyx.Unity.Object
{
    /// <summary>
    /// Claims a voucher code for the signed-in player; a code is accepted once.
    /// </summary>
    public class VoucherClaimObject
    {
        public void Claim(string voucherCode, Action<ServerResponseMessage> callback)
        {
            ClaimRequest request = new ClaimRequest();
            request.OnComplete += (ServerResponseVoucherClaimMessage response) =>
            {
                if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                {
                    Debug.Log("Claim voucher success");
                }
                else
                {
                    Debug.Log(string.Format("Claim voucher failed: {0}", response.ErrorCode));
                }

                // Runs on success and on failure alike; a null callback only skips this step.
                if (callback != null)
                {
                    callback(response);
                }
            };

            OnyxManager onyx = OnyxManager.Instance;
            // long.Parse throws FormatException if GameId or the profile's UserId is not a number,
            // and in that case no request is sent.
            request.SendRequest(
                    long.Parse(onyx.GameId),
                    long.Parse(onyx.User.Profile.UserId),
                    voucherCode,
                    onyx._apiKey,
                    onyx.SessionId,
                    onyx._tokenStr
                );
        }
    }
}
