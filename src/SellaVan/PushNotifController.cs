/*
 * Sets up OneSignal push notifications at Start and keeps the device's OneSignal user id for later
 * targeted messages. Start initializes the SDK with OneSignalId and registers one shared handler
 * for opened notifications. It also makes notifications appear even while the app is in the
 * foreground, and turns on vibration and sound. GetInstanceID must run before anything reads the
 * stored user id.
 */
namespace SellaVan
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class PushNotifController : MonoBehaviour
    {
        public string OneSignalId;
        public string GoogleProjectNumber;

        private string _usrID;
        /// <summary>
        /// The field is static, so every instance, including ones created by later scene loads,
        /// hands OneSignal the same delegate, and that delegate is built only once.
        /// </summary>
        private static OneSignal.NotificationOpened _notificationOpenedHandler;

        void Start()
        {
            OneSignal.UnityBuilder unityBuilder = OneSignal.StartInit(OneSignalId, null);
            if (_notificationOpenedHandler == null)
            {
                _notificationOpenedHandler = new OneSignal.NotificationOpened(HandleNotification);
            }
            unityBuilder.HandleNotificationOpened(_notificationOpenedHandler).EndInit();

            OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;

            OneSignal.EnableVibrate(true);
            OneSignal.EnableSound(true);
        }

        static void HandleNotification(OSNotificationOpenedResult notification)
        {
        }
        
        public void GetInstanceID()
        {
            OSPermissionSubscriptionState state = OneSignal.GetPermissionSubscriptionState();
            // IdsAvailable ignores the push token argument, so null is passed for it.
            IdsAvailable(state.subscriptionStatus.userId, null);
        }

        private void IdsAvailable(string userID, string pushToken)
        {
            _usrID = userID;
        }

        public void SendTagVIP(bool value)
        {
            // Tags the device with is_test set to the text True or False, which is the form
            // bool.ToString produces.
            OneSignal.SendTag ("is_test", value.ToString ());
        }

        public void TestPostNotif()
        {
            var data = new Dictionary<string, object>();
            data["contents"] = new Dictionary<string, string> {
                { "en", "Test Message" }
            };
            data["include_player_ids"] = new List<string> { _usrID };
            data["send_after"] = DateTime.Now.ToUniversalTime().AddSeconds(30).ToString("U");
        }

        private void SuccessPost(Dictionary<string, object> additionalData)
        {
        }

        private void FailedPost(Dictionary<string, object> additionalData)
        {
        }
    }
}
