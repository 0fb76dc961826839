/*
 * Fetches the list of vouchers a user has already claimed. It uses the same voucher base URL as
 * ClaimRequest with the history path appended. A GetClaimHistoryMessage holding only credentials
 * is wrapped and posted, and OnRequestDone turns the reply into a
 * ServerResponseVoucherClaimHistoryMessage. A missing decode or a transport error is replaced by
 * an object with the matching EventCode.
 */
using Renvetra.Onyx.Central.Core.Messages;
using Renvetra.Onyx.Central.Core.Messages.Responses;
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Unity.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Voucher
{
	/**
	 * Class GetVoucherClaimedHistoryRequest.
	 */
	public class GetVoucherClaimedHistoryRequest
	{
		/// <summary>
		/// Must be set before the reply comes back, or the result is lost.
		/// </summary>
		public UnityAction<ServerResponseVoucherClaimHistoryMessage> OnComplete;
		private HttpRequest _request;
	    
		/**
		* GetVoucherClaimedHistoryRequest Constructor
		*/
		public GetVoucherClaimedHistoryRequest()
		{
			this._request = new HttpRequest();
			this._request.OnRequestDone.AddListener(OnRequestDone);
		}

		/**
		* SendRequest
		*/
		public void SendRequest(long gameId, long userId, string apiKey, string sessionId, string token)
		{
			var url = ServerApiUrl.Instance.ServerVoucherUrl + ServerApiUrl.Instance.VoucherGetVoucherClaimedHistory;
			var message = new GetClaimHistoryMessage();
			message.GameId = gameId;
			message.UserId = userId;
			message.ApiKey = apiKey;
			message.SessionId = sessionId;
			message.Token = token;

			// The post sends the output of MessageHelper.WrapMessage, not the unwrapped message.
			message = MessageHelper.WrapMessage(message) as GetClaimHistoryMessage;
			this._request.DoHttpPostRequest(url, message);
		}

		void OnRequestDone()
		{
			Debug.Log(this._request.Output);
            
			ServerResponseVoucherClaimHistoryMessage data;
			// Only a non-error transport is decoded. Otherwise ErrorNoConnection is set without
			// reading the output.
			if (!this._request.IsError)
			{
				data = Renvetra.Onyx.Core.Utils.JsonUtility.Decode<ServerResponseVoucherClaimHistoryMessage>(this._request.Output);
				if (data == null)
				{
					data = new ServerResponseVoucherClaimHistoryMessage();
					data.ErrorCode = (int) EventCode.ErrorUnknownResponse;
				}
			}
			else
			{
				data = new ServerResponseVoucherClaimHistoryMessage();
				data.ErrorCode = (int) EventCode.ErrorNoConnection;
			}

			if (this.OnComplete != null)
			{
				this.OnComplete(data);
			}
		}
	}
}
