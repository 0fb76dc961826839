using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coupon flow behind the menu's coupon button: the get panel asks KuponConn for today's
/// promo and claims a coupon (one a UTC day, kept by Kupon under tm_coupon); the use panel shows
/// the held coupon until it is used or expires.
/// </summary>
public class KuponController : MonoBehaviour
{
    private static KuponController _instance;
    public static KuponController Instance { get { return _instance; } }

    public KuponConn KuponConn;

    [Header("Get Panel")]
    public Text PromoText;
    public Button ClaimButton;

    [Header("Use Panel")]
    public Text KuponIdText;
    public Text PromoNameText;
    public Text InfoText;
    public Text ExpiredDateText;

    public Kupon Kupon { get; private set; }

    private string _promoName;

    void Awake()
    {
        _instance = this;
        Kupon = new Kupon();
        Kupon.Load();
        Kupon.CheckExpiration();
    }

    void Start()
    {
        KuponConn.OnGetPromoComplete += OnGetPromo;
        KuponConn.OnRedeemComplete += OnRedeem;
        ShowKupon();
    }

    /// <summary>
    /// Fills the get panel: redeemed today waits for tomorrow, otherwise the valid promo is asked
    /// for (once; KuponConn keeps it).
    /// </summary>
    public void CheckHasRedeem()
    {
        Kupon.CheckExpiration();
        ClaimButton.interactable = false;
        if (Kupon.HasRedeemToday())
        {
            PromoText.text = "Juragan sudah mengambil kupon hari ini. Coba lagi besok ya!";
        }
        else if (_promoName != null)
        {
            OnGetPromo(true, _promoName, KuponConn.KuponError.Other);
        }
        else
        {
            PromoText.text = "Mencari promo...";
            KuponConn.GetValidPromo();
        }
    }

    /// <summary>
    /// The get panel's claim button.
    /// </summary>
    public void ClaimKupon()
    {
        ClaimButton.interactable = false;
        KuponConn.ClaimKupon();
    }

    /// <summary>
    /// The use panel's use button asks for confirmation first.
    /// </summary>
    public void UseKupon()
    {
        UIManager.Instance.ShowAlfaConfirm(true);
    }

    public void ConfirmUseKupon()
    {
        Kupon.UseKupon();
        UIManager.Instance.ShowAlfaConfirm(false);
        UIManager.Instance.ShowZentevikUse(false);
    }

    private void OnGetPromo(bool isSuccess, string promoName, KuponConn.KuponError error)
    {
        _promoName = isSuccess ? promoName : null;
        PromoText.text = isSuccess ? promoName : "Belum ada promo saat ini. Coba lagi nanti ya!";
        ClaimButton.interactable = isSuccess && !Kupon.HasRedeemToday();
    }

    private void OnRedeem(bool isSuccess, Kupon kupon, KuponConn.KuponError error)
    {
        if (!isSuccess)
        {
            PromoText.text = error == KuponConn.KuponError.AlreadyClaim ? "Kupon promo ini sudah pernah juragan ambil." : "Gagal mengambil kupon. Coba lagi nanti ya!";
            ClaimButton.interactable = error != KuponConn.KuponError.AlreadyClaim;
            return;
        }
        Kupon.AddKupon(kupon.KuponId, kupon.PromoName, kupon.ExpiredDate, kupon.Info);
        ShowKupon();
        UIManager.Instance.ShowZentevikGet(false);
        UIManager.Instance.ShowZentevikUse(true);
    }

    private void ShowKupon()
    {
        KuponIdText.text = Kupon.KuponId;
        PromoNameText.text = Kupon.PromoName;
        InfoText.text = Kupon.Info;
        ExpiredDateText.text = string.IsNullOrEmpty(Kupon.ExpiredDate) ? string.Empty : "Berlaku sampai " + Kupon.ExpiredDate;
    }
}
