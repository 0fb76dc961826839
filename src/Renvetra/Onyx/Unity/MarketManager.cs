/*
 * Entry point for market features: it shows and hides a market panel loaded from Resources, hands
 * out new inventory and regular-shop objects, and sends currency requests for the current user.
 * Each currency method subscribes a handler to the request's OnComplete, then sends the request.
 * The request carries OnyxManager.Instance's game id and user id parsed to long, Config.SecretKey,
 * the session id and the token. The handler logs success or the error code and passes the reply to
 * the callback if one is given. The only state kept is the cached prefab and the latest panel
 * instance.
 */
using Renvetra.Onyx.Central.Core.Requests.Central.Market;
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Market.Core.Responses;
using Renvetra.Onyx.Unity.Object;
using UnityEngine;
using Config = Renvetra.Onyx.Core.Config;

namespace Renvetra.Onyx.Unity
{
    public class MarketManager
    {

        /// <summary>
        /// Loaded on the first ShowMarketUI call and reused afterwards.
        /// </summary>
        GameObject _marketPanelPrefab;
        /// <summary>
        /// The panel created by the most recent ShowMarketUI call, or null once HideMarketUI has
        /// destroyed it.
        /// </summary>
        GameObject _marketPanelInstance;
        public MarketManager()
        {

        }

        public void ShowMarketUI()
        {
            // If no asset exists at that path, Resources.Load returns null and the load is tried
            // again on the next call.
            if (_marketPanelPrefab == null)
            {
                _marketPanelPrefab = Resources.Load<GameObject>("Market/Market UI");
            }

            // Each call creates a new panel and overwrites the reference, so after two calls
            // HideMarketUI can reach only the second panel.
            _marketPanelInstance = MonoBehaviour.Instantiate(_marketPanelPrefab);
        }

        public void HideMarketUI()
        {
            if (_marketPanelInstance != null)
            {
                MonoBehaviour.Destroy(_marketPanelInstance.gameObject);
                // Clearing the field makes a second HideMarketUI call do nothing.
                _marketPanelInstance = null;
            }
        }

        /// <summary>
        /// Returns an empty collection; the caller must call its LoadData to fill it.
        /// </summary>
        public UserInventoryCollection CreateInventory()
        {
            return new UserInventoryCollection();
        }

        /// <summary>
        /// The returned shop's ItemPacks stays empty until its LoadData succeeds.
        /// </summary>
        public RegShopObject CreateRegShop()
        {
            return new RegShopObject();
        }

        /// <summary>
        /// Register new user currency
        /// </summary>
        /// <param name="callback">Parameter will be ServerResponseMessage type</param>
        public void RegisterNewUserCurrency(System.Action<global::Renvetra.Onyx.Core.Messages.Responses.ServerResponseMessage> callback)
        {
            RegisterNewUserCurrencyRequest request = new RegisterNewUserCurrencyRequest();
            request.OnComplete += (ServerResponseMessage response) =>
            {
                if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                {
                    Debug.Log("Register new user currency success");
                }
                else
                {
                    Debug.Log(string.Format("Register new user currency failed: {0}", response.ErrorCode));
                }

                if (callback != null)
                {
                    callback(response);
                }
            };

            OnyxManager onyx = OnyxManager.Instance;
            // long.Parse throws if GameId or the profile's UserId is not a decimal integer; in
            // that case no request is sent and the callback is never called.
            request.SendRequest(
                    long.Parse(onyx.GameId),
                    long.Parse(onyx.User.Profile.UserId),
                    Config.SecretKey,
                    onyx.SessionId,
                    onyx._tokenStr
                );
        }

        /// <summary>
        /// Spend a certain currency
        /// </summary>
        /// <param name="currencyAliasId">Currency alias id</param>
        /// <param name="currencyValue"></param>
        /// <param name="callback">Parameter will be ServerResponseMessage type</param>
        public void SpendCurrencyValue(string currencyAliasId, long currencyValue, System.Action<global::Renvetra.Onyx.Core.Messages.Responses.ServerResponseMessage> callback)
        {
            SpendCurrencyValueRequest request = new SpendCurrencyValueRequest();
            // The reply is a UserCurrencyValueResponse, but the callback is typed as
            // ServerResponseMessage, so a caller needs a cast to read the currency fields.
            request.OnComplete += (UserCurrencyValueResponse response) =>
            {
                if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                {
                    Debug.Log("Spend currency success");
                }
                else
                {
                    Debug.Log(string.Format("Spend currency failed: {0}", response.ErrorCode));
                }

                if (callback != null)
                {
                    callback(response);
                }
            };

            OnyxManager onyx = OnyxManager.Instance;
            // The alias id and value follow the shared authentication arguments in this request's
            // parameter order.
            request.SendRequest(
                    long.Parse(onyx.GameId),
                    long.Parse(onyx.User.Profile.UserId),
                    Config.SecretKey,
                    onyx.SessionId,
                    onyx._tokenStr,
                    currencyAliasId,
                    currencyValue
                );
        }

        /// <summary>
        /// Get currency value
        /// </summary>
        /// <param name="currencyAliasId">Currency alias id</param>
        /// <param name="callback">Parameter will be UserCurrencyValueResponse type</param>
        public void GetCurrencyValue(string currencyAliasId, System.Action<UserCurrencyValueResponse> callback)
        {
            GetCurrencyValueRequest request = new GetCurrencyValueRequest();
            // Unlike SpendCurrencyValue, the callback here receives the reply with its own type.
            request.OnComplete += (UserCurrencyValueResponse response) =>
            {
                if (response.ErrorCode == ErrorCodeEnum.SUCCESS)
                {
                    Debug.Log("Get currency success");
                }
                else
                {
                    Debug.Log(string.Format("Get currency failed: {0}", response.ErrorCode));
                }

                if (callback != null)
                {
                    callback(response);
                }
            };

            OnyxManager onyx = OnyxManager.Instance;
            request.SendRequest(
                    long.Parse(onyx.GameId),
                    long.Parse(onyx.User.Profile.UserId),
                    Config.SecretKey,
                    onyx.SessionId,
                    onyx._tokenStr,
                    currencyAliasId
                );
        }
    }
}
