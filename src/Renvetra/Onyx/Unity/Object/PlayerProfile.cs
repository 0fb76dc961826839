/*
 * Player profile whose name fields LoadData takes from PlayerPrefs when a valid cached entry
 * exists, and from a GetUserProfileRequest otherwise. Cache keys join _prefix and UserId, with
 * KEY_FIRST_NAME or KEY_LAST_NAME appended for the names, so UserId 42 uses onyx-profile-42-fn and
 * onyx-profile-42-ln. The entry under _prefix plus UserId alone acts as an expiry time in seconds
 * after _centuryBegin.
 */
using Renvetra.Onyx.Central.Core.Requests.Central.Login;
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Unity;
using System;
using UnityEngine;

namespace Renvetra.Onyx.Unity.Object
{
    [System.Serializable]
    public class PlayerProfile
    {
        internal static readonly string _prefix = "onyx-profile-";
        internal const string KEY_FIRST_NAME = "-fn";
        internal const string KEY_LAST_NAME = "-ln";
        internal static readonly DateTime _centuryBegin = new DateTime(2001, 1, 1);

        /// <summary>
        /// Used as the cache key suffix and, parsed to long, as the user id of the profile request.
        /// </summary>
        public string UserId = "0";
        public string FirstName = string.Empty;
        public string LastName = string.Empty;

        public PlayerProfile()
        {

        }

        internal bool _isLocalDataExist()
        {
            bool localDataExist = false;
            if (PlayerPrefs.HasKey(_prefix + this.UserId))
            {
                // The cache is valid only while the stored int exceeds the seconds elapsed since
                // _centuryBegin in local time.
                if ((PlayerPrefs.GetInt(_prefix + this.UserId) > (DateTime.Now - _centuryBegin).TotalSeconds))
                {
                    localDataExist = true;
                }
            }

            return localDataExist;
        }

        internal virtual void _getDataFromLocal()
        {
            FirstName = PlayerPrefs.GetString(_prefix + UserId + KEY_FIRST_NAME);
            LastName = PlayerPrefs.GetString(_prefix + UserId + KEY_LAST_NAME);
        }

        /// <summary>
        /// Writes only the two name keys, not the expiry entry that _isLocalDataExist checks.
        /// </summary>
        internal virtual void _setDataToLocal()
        {
            PlayerPrefs.SetString(_prefix + UserId + KEY_FIRST_NAME, FirstName);
            PlayerPrefs.SetString(_prefix + UserId + KEY_LAST_NAME, LastName);
        }

        /// <summary>
        /// Load player profile data from pre-stored local data or request for new profile data.
        /// </summary>
        /// <param name="callback">Parameter will be ServerResponseMessage type</param>
        public virtual void LoadData(Action<ServerResponseMessage> callback)
        {
            if (_isLocalDataExist())
            {
                _getDataFromLocal();

                if (callback != null)
                {
                    // The callback gets a newly constructed ServerResponseMessage, not a server
                    // reply, and runs synchronously.
                    callback(new ServerResponseMessage());
                }
            }
            else
            {
                GetUserProfileRequest request = new GetUserProfileRequest();
                request.OnComplete += (Onyx.Login.Core.Responses.GetUserProfileResponse response) =>
                {
                    // On failure the names keep their previous values, and the reply still goes to
                    // the callback.
                    if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                    {
                        FirstName = response.FirstName;
                        LastName = response.LastName;
                    }

                    if (callback != null)
                    {
                        callback(response);
                    }
                };

                OnyxManager onyx = OnyxManager.Instance;
                request.SendRequest(
                    long.Parse(onyx.GameId),
                    long.Parse(UserId),
                    onyx.SessionId,
                    onyx._tokenStr,
                    OnyxManager.Instance._apiKey
                );
            }
        }

        public override string ToString()
        {
            // JsonUtility serializes only public instance fields, so the output holds UserId,
            // FirstName and LastName.
            return string.Format("Player Profile: {0}", JsonUtility.ToJson(this));
        }
    }
}
