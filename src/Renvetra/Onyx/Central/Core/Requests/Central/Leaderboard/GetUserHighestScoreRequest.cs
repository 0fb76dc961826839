/*
 * Asks the server for a user's highest score on one leaderboard and returns it as a
 * ServerResponseGetHiScore through OnComplete. The request body is a GetLeaderboardMessage with
 * every field filled in except Page, which is not set here.
 */
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Core.Utils;
using Renvetra.Onyx.Leaderboard.Core.Messages;
using Renvetra.Onyx.Leaderboard.Core.Messages.Responses;
using Renvetra.Onyx.Unity.Utils;
using UnityEngine;
using UnityEngine.Events;
using JsonUtility = Renvetra.Onyx.Core.Utils.JsonUtility;

namespace Renvetra.Onyx.Central.Core.Requests.Central.Leaderboard {
	public class GetUserHighestScoreRequest
	{
		public UnityAction<ServerResponseGetHiScore> OnComplete;

		private HttpRequest _request;

		public GetUserHighestScoreRequest() {
			_request = new HttpRequest();
			_request.OnRequestDone.AddListener(OnRequestDone);
		}

		/// <summary>
		/// leaderboardType is a long passed through unchanged, so the caller chooses the type here,
		/// unlike in GetLeaderboardRequest.
		/// </summary>
		public void SendRequest(long gameId, long userId, int leaderboardId, string apiKey, long leaderboardType, string sessionId, string token) {
			var serverUrl = ServerApiUrl.Instance.ServerUrl + ServerApiUrl.Instance.LeaderboardGetUserHighestScore;
			var message = new GetLeaderboardMessage()
			{
				GameId = gameId,
				UserId = userId,
				LeaderboardId = leaderboardId,
				ApiKey = apiKey,
				LeaderboardType = leaderboardType,
				SessionId = sessionId,
				Token = token
			};
			message = MessageHelper.WrapMessage(message) as GetLeaderboardMessage;
			_request.DoHttpPostRequest(serverUrl, message);
		}

		private void OnRequestDone() {
			Debug.Log(_request.Output);
			ServerResponseGetHiScore response;
			// On a transport error the output is never parsed; a new response carrying
			// ErrorNoConnection is built instead.
			if (!_request.IsError) {
				response = JsonUtility.Decode<ServerResponseGetHiScore>(_request.Output);
				if (response == null) {
					response = new ServerResponseGetHiScore();
					response.ErrorCode = (int) EventCode.ErrorUnknownResponse;
				}
			} else {
				response = new ServerResponseGetHiScore();
				response.ErrorCode = (int) EventCode.ErrorNoConnection;
			}

			// With no subscriber the response is built and then dropped.
			if (OnComplete != null) {
				OnComplete(response);
			}
		}
	}
}
