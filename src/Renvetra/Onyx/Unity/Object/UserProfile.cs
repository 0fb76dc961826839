/*
 * Extends the base local load and save with three extra keys, each built as _prefix, then UserId,
 * then its own suffix, so every user id on the device keeps separate entries.
 */
using UnityEngine;

namespace Renvetra.Onyx.Unity.Object
{
    /// <summary>
    /// The signed-in player's profile: also the e-mail and the Facebook and Google ids, kept in
    /// PlayerPrefs beside the names.
    /// </summary>
    [System.Serializable]
    public class UserProfile : PlayerProfile
    {
        internal const string KEY_EMAIL = "-em";
        internal const string KEY_FB_ID = "-fb";
        internal const string KEY_GOOGLE_ID = "-gg";

        public string Email = string.Empty;
        public string FbId = string.Empty;
        public string GoogleId = string.Empty;

        internal override void _getDataFromLocal()
        {
            base._getDataFromLocal();
            // UserId must already hold the right id before this runs: with _prefix "p" and UserId
            // "42" the e-mail is read from "p42-em".
            Email = PlayerPrefs.GetString(_prefix + UserId + KEY_EMAIL);
            FbId = PlayerPrefs.GetString(_prefix + UserId + KEY_FB_ID);
            GoogleId = PlayerPrefs.GetString(_prefix + UserId + KEY_GOOGLE_ID);
        }

        internal override void _setDataToLocal()
        {
            base._setDataToLocal();
            // These writes use the same three keys as the load above, so the suffixes must stay
            // matched in both methods.
            PlayerPrefs.SetString(_prefix + UserId + KEY_EMAIL, Email);
            PlayerPrefs.SetString(_prefix + UserId + KEY_FB_ID, FbId);
            PlayerPrefs.SetString(_prefix + UserId + KEY_GOOGLE_ID, GoogleId);
        }
    }
}
