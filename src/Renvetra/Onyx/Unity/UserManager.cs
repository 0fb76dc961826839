/*
 * Tracks the player's login state and the token that OnyxManager holds for requests. Init restores
 * a token saved in PlayerPrefs, or trades a saved session for a new token through GetToken. The
 * email, Google and Facebook sign-ins first log in, then build a UserProfile from the reply and
 * also go through GetToken. GetToken stores the session, token and user id on OnyxManager and in
 * PlayerPrefs, then restarts the cron that calls _checkRefreshToken. Logout clears all of that and
 * stops the cron.
 */
using Newtonsoft.Json;
using Renvetra.Onyx.Central.Core.Requests.Central.Login;
using Renvetra.Onyx.Core;
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Central.Core.Messages.Responses;
using Renvetra.Onyx.Login.Core.Responses;
using Renvetra.Onyx.Unity.Object;
using Renvetra.Onyx.Unity.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Renvetra.Onyx.Unity
{
    [Serializable]
    public class UserManager
    {
        /// <summary>
        /// These PlayerPrefs keys are written by GetToken, read by Init and deleted by Logout;
        /// renaming one hides earlier saved logins from Init.
        /// </summary>
        private const string KEY_SESSION = "onyx-session";
        private const string KEY_TOKEN = "onyx-token";
		private const string KEY_USER_ID = "onyx-userid";
		public bool IsAuthenticated { get; private set; }

        public UserProfile Profile = new UserProfile();

        private GameObject _authPanelPrefab;
        private GameObject _authPanelInstance;

        /// <summary>
        /// Handle of the single refresh cron; each place that starts a new cron first stops the old
        /// one through this handle.
        /// </summary>
        private Coroutine _refreshTokenRoutine;

		internal void Init ()
		{
			OnyxManager onyx = OnyxManager.Instance;

			// When no token was saved nothing happens here, and any stored session or user id keys
			// are left as they are.
			string existingToken = PlayerPrefs.GetString (KEY_TOKEN, string.Empty);
			if (existingToken.Length > 0) {
				string sessionId = PlayerPrefs.GetString(KEY_SESSION, string.Empty);
				string userId = PlayerPrefs.GetString(KEY_USER_ID, string.Empty);
				TokenMessage token = new TokenMessage ();
				token.Deserialize (existingToken);

				// A token counts as valid only when it has data and a signature, its expiry is
				// still ahead by local time, and its game id matches OnyxManager.GameId, compared
				// as strings.
				bool existingTokenValid = token != null && token.Data != null && token.Signature != null
					&& token.Data.ExpiredDt > DateTime.Now && token.Data.GameId.ToString () == onyx.GameId;

				if (existingTokenValid) {
                    // the profile is a minimal representation
                    IsAuthenticated = true;

                    Profile = new UserProfile();
                    Profile.UserId = userId;
                    Profile._getDataFromLocal();

					// re-saving token
					onyx.SessionId = sessionId;
					onyx._token = token;
					// The string is rebuilt with Serialize rather than reusing existingToken, so
					// _tokenStr always has the layout that TokenMessageExt writes.
					onyx._tokenStr = token.Serialize ();

					onyx._cron.DestroyCron (_refreshTokenRoutine);
					// Checks every 5 seconds with no limit, the first check coming after 5
					// seconds; a refresh through GetToken later replaces this with a 300-second
					// cron.
					_refreshTokenRoutine = onyx._cron.CreateCron (_checkRefreshToken, 5, -1, false);
				} else {
					// IsAuthenticated stays false until the asynchronous GetToken succeeds, and
					// that success overwrites all three saved keys.
					if (sessionId.Length > 0) {
						// token expired/failed, try re-login using session
                        UserProfile currentProfile = new UserProfile();
                        currentProfile.UserId = userId;
                        currentProfile._getDataFromLocal();
						
						GetToken (currentProfile, sessionId, null);
					} else {
						// there isnt any session
						PlayerPrefs.DeleteKey (KEY_SESSION);
						PlayerPrefs.DeleteKey (KEY_TOKEN);
						PlayerPrefs.DeleteKey (KEY_USER_ID);
					}
				}
			}
		}

		private void _checkRefreshToken ()
		{
			TokenMessage token = OnyxManager.Instance._token;
			// refresh token if expire in the next 15 minutes
			if (token != null && token.Data.ExpiredDt - TimeSpan.FromMinutes (15) < DateTime.Now) {
                GetToken(Profile, OnyxManager.Instance.SessionId, null);
			}
		}

		/// <summary>
		/// The prefab is loaded from Resources once and cached. A new instance is created only
		/// while none is shown, so HideAuthUI always destroys the panel on screen.
		/// </summary>
		public void ShowAuthUI ()
		{
			if (_authPanelPrefab == null) {
				_authPanelPrefab = Resources.Load<GameObject> ("Auth Panel");
			}

			if (_authPanelInstance == null) {
				_authPanelInstance = UnityEngine.Object.Instantiate (_authPanelPrefab);
			}
		}

		public void HideAuthUI ()
		{
			if (_authPanelInstance != null) {
				// Clearing the field lets the next ShowAuthUI create a fresh panel.
				UnityEngine.Object.Destroy (_authPanelInstance.gameObject);
				_authPanelInstance = null;	
			}
		}

		/// <summary>
		/// Runs callback after handling both success and failure, so a caller of a sign-in method
		/// hears back only once this token step has finished.
		/// </summary>
		private void GetToken (UserProfile currentProfile, string sessionId, Action<ServerResponseMessage> callback)
		{
			GetTokenRequest request = new GetTokenRequest ();
			request.OnComplete += delegate(ServerResponseGetTokenMessage response) {
				if (response.ErrorCode == ErrorCodeEnum.SUCCESS) {
					IsAuthenticated = true;
                    InitProfile();
                    // The profile built by the sign-in replaces the current one and is saved
                    // locally before the token is stored.
                    Profile = currentProfile;
                    Profile._setDataToLocal();

					OnyxManager onyx = OnyxManager.Instance;
					onyx.SessionId = sessionId;
					onyx._token = response.SingleData;
					onyx._tokenStr = onyx._token.Serialize ();

					// All three keys are written together, which is what lets Init restore this
					// login on a later start.
					PlayerPrefs.SetString (KEY_SESSION, sessionId);
					PlayerPrefs.SetString (KEY_TOKEN, OnyxManager.Instance._tokenStr);
					PlayerPrefs.SetString (KEY_USER_ID, Profile.UserId);

					onyx._cron.DestroyCron (_refreshTokenRoutine);
					// From here on, refreshes are checked every 300 seconds, replacing any earlier
					// cron, including the 5-second one from Init.
					_refreshTokenRoutine = onyx._cron.CreateCron (_checkRefreshToken, 300, -1, false);
				} else {
					Debug.Log (string.Format ("Get token of userid {0} failed: {1}",
						currentProfile.UserId, response.ErrorCode));
				}

				if (callback != null) {
					callback (response);
				}
			};
			// long.Parse throws when GameId is not a valid long, before any request is sent.
			request.SendRequest (long.Parse (OnyxManager.Instance.GameId), sessionId);
		}

		public void RegisterByEmail (string email, string password, Action<ServerResponseMessage> callback)
		{
			// While the user is authenticated, each sign-in method only logs an error and never
			// calls callback, so Logout must come first.
			if (!IsAuthenticated) {
				RegisterRequest request = new RegisterRequest ();
				request.OnComplete += delegate(ServerResponseLoginMessage response) {
					if (response.ErrorCode == ErrorCodeEnum.SUCCESS) {
						Debug.Log ("Register by email success");
						// authenticate after registration
						AuthByEmail (email, password, callback);
					} else {
						Debug.Log (string.Format ("Register by email failed: {0}", response.ErrorCode));
						if (callback != null) {
							callback (response);
						}
					}
				};
				request.SendRequest (long.Parse (OnyxManager.Instance.GameId), email, password);
			} else {
				Debug.LogError ("User already authenticated, please do logout first");
			}
		}

		public void AuthByEmail (string email, string password, Action<ServerResponseMessage> callback)
		{
			if (!IsAuthenticated) {
				LoginRequest request = new LoginRequest ();
				request.OnComplete += delegate(ServerResponseLoginMessage response) {
					if (response.ErrorCode == ErrorCodeEnum.SUCCESS) {
						Debug.Log ("Authentication by email success");

                        UserProfile currentProfile = new UserProfile();
                        // User id, email, Google id and session come from the login response; the
                        // name and Facebook fields are set to empty strings.
                        currentProfile.UserId = response.SingleData.UserId.ToString();
                        currentProfile.Email = response.SingleData.Email;
                        currentProfile.FirstName = string.Empty;
                        currentProfile.LastName = string.Empty;
                        currentProfile.FbId = string.Empty;
                        currentProfile.GoogleId = response.SingleData.GoogleId;

						GetToken (currentProfile, response.SingleData.SessionId, callback);
					} else {
						Debug.Log (string.Format ("Authentication by email failed: {0}", response.ErrorCode));
						if (callback != null) {
							callback (response);
						}
					}
				};
				request.SendRequest (long.Parse (OnyxManager.Instance.GameId), email, password);
			} else {
				Debug.LogError ("User already authenticated, please do logout first");
			}
		}

		public void AuthByGoogle (string googleToken, Action<ServerResponseMessage> callback)
		{
			if (!IsAuthenticated) {
				GoogleLoginRequest request = new GoogleLoginRequest ();
				request.OnComplete += delegate(ServerResponseLoginMessage response) {
					if (response.ErrorCode == ErrorCodeEnum.SUCCESS) {
						Debug.Log ("Authentication by google success");

                        UserProfile currentProfile = new UserProfile();
                        currentProfile.UserId = response.SingleData.UserId.ToString();
                        currentProfile.Email = response.SingleData.Email;
                        currentProfile.FirstName = string.Empty;
                        currentProfile.LastName = string.Empty;
                        currentProfile.FbId = string.Empty;
                        currentProfile.GoogleId = response.SingleData.GoogleId;

						GetToken (currentProfile, response.SingleData.SessionId, callback);
					} else {
						Debug.Log (string.Format ("Authentication by google failed: {0}", response.ErrorCode));
						if (callback != null) {
							callback (response);
						}
					}
				};
				request.SendRequest (long.Parse (OnyxManager.Instance.GameId), googleToken);
			} else {
				Debug.LogError ("User already authenticated, please do logout first");
			}
		}

		public void AuthByGameCenter (Action<bool> callback)
		{
			IsAuthenticated = true;
			Profile.UserId = "123";
            InitProfile();

			if (callback != null) {
				callback (true);
			}
		}

		public void AuthByFacebook (string fbid, string fbToken, Action<ServerResponseMessage> callback)
		{
			if (!IsAuthenticated) {
				Renvetra.Onyx.Central.Core.Requests.Central.Login.FbLoginRequest request = new Renvetra.Onyx.Central.Core.Requests.Central.Login.FbLoginRequest ();
				request.OnComplete += delegate(FbLoginResponseMessage response) {
					if (response.ErrorCode == ErrorCodeEnum.SUCCESS) {
						Debug.Log ("Authentication by facebook success");

						// The Facebook response carries its fields directly rather than in
						// SingleData, and here the Google id is the field set to an empty string.
						UserProfile currentProfile = new UserProfile();
                        currentProfile.UserId = response.UserId.ToString();
                        currentProfile.Email = response.Email;
                        currentProfile.FirstName = string.Empty;
                        currentProfile.LastName = string.Empty;
                        currentProfile.FbId = response.FbId;
                        currentProfile.GoogleId = string.Empty;

						GetToken (currentProfile, response.SessionId, callback);
					} else {
						Debug.Log (string.Format ("Authentication by facebook failed: {0}", response.ErrorCode));
						if (callback != null) {
							callback (response);
						}
					}
				};
				request.SendRequest (long.Parse (OnyxManager.Instance.GameId), fbid, fbToken);
			} else {
				Debug.LogError ("User already authenticated, please do logout first");
			}
		}

		public void Logout ()
		{
			// Clears the in-memory state on OnyxManager and the saved keys, then stops the refresh
			// cron; DestroyCron ignores a null handle when no cron was started.
			IsAuthenticated = false;
			InitProfile();

			OnyxManager onyx = OnyxManager.Instance;
			onyx.SessionId = string.Empty;
			onyx._token = null;
			onyx._tokenStr = string.Empty;

			PlayerPrefs.DeleteKey (KEY_SESSION);
			PlayerPrefs.DeleteKey (KEY_TOKEN);
			PlayerPrefs.DeleteKey (KEY_USER_ID);

			onyx._cron.DestroyCron (_refreshTokenRoutine);
		}

        private void InitProfile(){
			Profile = new UserProfile();
        }
    }
}
