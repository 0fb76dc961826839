/*
 * Claims a voucher code for a user. The URL is built from ServerApiUrl's voucher base plus its
 * claim path, and the reply arrives as a ServerResponseVoucherClaimMessage. SendRequest fills and
 * wraps a ClaimMessage. OnRequestDone decodes the HTTP output, or sets ErrorUnknownResponse or
 * ErrorNoConnection, before handing the result to OnComplete.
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
	 * Class ClaimRequest.
	 */
	public class ClaimRequest
	{
		/// <summary>
		/// Receives a non-null response in every outcome, provided it is assigned.
		/// </summary>
		public UnityAction<ServerResponseVoucherClaimMessage> OnComplete;
		private HttpRequest _request;
	    
		/**
		* ClaimRequest Constructor
		*/
		public ClaimRequest()
		{
			this._request = new HttpRequest();
			this._request.OnRequestDone.AddListener(OnRequestDone);
		}

		/**
		* SendRequest
		*/
		public void SendRequest(long gameId, long userId, string voucherCode, string apiKey, string sessionId, string token)
		{
			// The URL is the concatenation of base and path, so the separator must already be
			// present in one of them.
			var url = ServerApiUrl.Instance.ServerVoucherUrl + ServerApiUrl.Instance.VoucherClaim;
			var message = new ClaimMessage();
			message.GameId = gameId;
			message.UserId = userId;
			message.VoucherCode = voucherCode;
			message.ApiKey = apiKey;
			message.SessionId = sessionId;
			message.Token = token;

			// The wrapped copy replaces the message before posting.
			message = MessageHelper.WrapMessage(message) as ClaimMessage;
			this._request.DoHttpPostRequest(url, message);
		}

		void OnRequestDone()
		{
			Debug.Log(this._request.Output);
            
			ServerResponseVoucherClaimMessage data;
			// A failed transport and an undecodable body get different local error codes, so
			// callers can tell them apart.
			if (!this._request.IsError)
			{
				data = Renvetra.Onyx.Core.Utils.JsonUtility.Decode<ServerResponseVoucherClaimMessage>(this._request.Output);
				if (data == null)
				{
					data = new ServerResponseVoucherClaimMessage();
					data.ErrorCode = (int) EventCode.ErrorUnknownResponse;
				}
			}
			else
			{
				data = new ServerResponseVoucherClaimMessage();
				data.ErrorCode = (int) EventCode.ErrorNoConnection;
			}

			if (this.OnComplete != null)
			{
				this.OnComplete(data);
			}
		}
	}
}
