/*
 * Sells the booster shop's products through Unity IAP and turns each paid purchase into a game
 * event. Start registers the permanent 2x and remove-ads as non-consumables and each offline pack
 * from slot 1 up as a consumable, then initializes; OnInitialized stores the controller, and until
 * then any buy attempt only shows the failure message. A buy shows the booster loading panel,
 * which ProcessPurchase or OnPurchaseFailed hides again. ProcessPurchase dispatches on the product
 * id, raises OnPurchaseItem for each purchase it handles and completes it; the permanent flag is
 * kept in ObscuredPrefs and read back in Awake.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

/// <summary>
/// The booster shop's billing through Unity IAP. Booster slot 0 is the permanent 2x income, slots
/// 1 and up are the offline-production packs (OfflineProdIds, OfflineProdDays and OfflineProdNames
/// share the slot index), and remove-ads hides the banner. Rewards are given only when the store
/// reports the purchase paid.
/// </summary>
public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    public const string SAVEDATA_2X_PERMANENT = "tm_2x_permanent";

    public string PermanentProductId = "angkot_2x_permanent";
    public string RemoveAdsProductId = "angkot_remove_ads";
    /// <summary>
    /// Slot 0 is an empty placeholder for the permanent 2x, so the three arrays line up with the
    /// booster slots; the registration loop in Start begins at 1 and never adds it.
    /// </summary>
    public string[] OfflineProdIds = { "", "angkot_setoran_1_hari", "angkot_setoran_3_hari", "angkot_setoran_7_hari" };
    public int[] OfflineProdDays = { 0, 1, 3, 7 };
    public string[] OfflineProdNames = { "", "Setoran 1 Hari", "Setoran 3 Hari", "Setoran 7 Hari" };

    [TextArea(1, 3)]
    public string PermanentWording = "Terima kasih! Mulai sekarang pendapatan terminalmu 2x lipat selamanya.";
    [TextArea(1, 3)]
    public string RemoveAdsWording = "Terima kasih! Iklan banner sudah dihilangkan.";
    [TextArea(1, 3)]
    public string FailedWording = "Pembelian gagal. Tidak ada biaya yang ditagihkan, silakan coba lagi nanti.";

    public UnityAction<int, string> OnProductBought = (int days, string nameLabel) => { };
    public UnityAction OnPermanentBought = () => { };
    public UnityAction OnHideBanner = () => { };
    public UnityAction<string, string, string, int> OnPurchaseItem = (string id, string currency, string itemType, int amount) => { };

    private IStoreController _store;
    private ObscuredBool _hasBoughtPermanent;

    public bool HasBoughtPermanent { get { return _hasBoughtPermanent; } }

    void Awake()
    {
        // Reading the flag in Awake makes HasBoughtPermanent valid before any Start runs, whether
        // or not the store ever initializes.
        _hasBoughtPermanent = ObscuredPrefs.GetInt(SAVEDATA_2X_PERMANENT, 0) == 1;
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(PermanentProductId, ProductType.NonConsumable);
        builder.AddProduct(RemoveAdsProductId, ProductType.NonConsumable);
        for (int i = 1; i < OfflineProdIds.Length; i++)
        {
            builder.AddProduct(OfflineProdIds[i], ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyPermanent()
    {
        Buy(PermanentProductId);
    }

    public void BuyRemoveAds()
    {
        Buy(RemoveAdsProductId);
    }

    /// <summary>
    /// The buy button of booster slot 1 and up.
    /// </summary>
    public void BuyOfflineProd(int slot)
    {
        Buy(OfflineProdIds[slot]);
    }

    private void Buy(string productId)
    {
        if (_store == null)
        {
            ShowNotification(FailedWording, string.Empty, false);
            return;
        }
        UIManager.Instance.ShowBoosterLoadingPanel(true);
        _store.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _store = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("IAP initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        UIManager.Instance.ShowBoosterLoadingPanel(false);
        Product product = e.purchasedProduct;
        string id = product.definition.id;
        if (id == PermanentProductId)
        {
            // The flag is set and saved before OnPermanentBought is raised, so listeners that read
            // HasBoughtPermanent already see true.
            _hasBoughtPermanent = true;
            ObscuredPrefs.SetInt(SAVEDATA_2X_PERMANENT, 1);
            OnPermanentBought();
            ShowNotification(PermanentWording, string.Empty, false);
        }
        else if (id == RemoveAdsProductId)
        {
            OnHideBanner();
            ShowNotification(RemoveAdsWording, string.Empty, false);
        }
        else
        {
            // The pack's coins and their report come from ClickerManager.BonusJamGet.
            int slot = Array.IndexOf(OfflineProdIds, id);
            // Example: id angkot_setoran_3_hari is at index 2, so OnProductBought gets 3 days and
            // "Setoran 3 Hari".
            OnProductBought(OfflineProdDays[slot], OfflineProdNames[slot]);
        }
        // The localized price goes out in hundredths as an int, e.g. 0.99 becomes 99 and 15000
        // becomes 1500000.
        OnPurchaseItem(id, product.metadata.isoCurrencyCode, product.definition.type.ToString(), (int)(product.metadata.localizedPrice * 100));
        // Complete tells Unity IAP the purchase is handled, so the store does not deliver it again
        // on a later start.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // product may be null here, so the log falls back to "?" for the id.
        Debug.Log("Purchase of " + (product != null ? product.definition.id : "?") + " failed: " + failureReason);
        UIManager.Instance.ShowBoosterLoadingPanel(false);
        ShowNotification(FailedWording, string.Empty, false);
    }

    /// <summary>
    /// With isIncome the amount is coins just paid and shows as a financial report; otherwise the
    /// wording shows as a plain shop message.
    /// </summary>
    public void ShowNotification(string wording, string amount, bool isIncome)
    {
        // Every call in this class passes false, so shop messages appear under the Toko title;
        // income reports go to ShowLaporanKeuangan instead.
        if (isIncome)
        {
            UIManager.Instance.NotificationController.ShowLaporanKeuangan(wording, amount);
        }
        else
        {
            UIManager.Instance.NotificationController.ShowNotif("Toko", wording, amount, false);
        }
    }
}
