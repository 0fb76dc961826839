using ScottGarland;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the city panel (CityManager.Cities): its go button (wired to CityManager.CheckCity
/// with the row's index), its price and its lock.
/// </summary>
public class City : MonoBehaviour
{
    public Button GoButton;
    public Sprite CityIcon;
    [Tooltip("Price in whole coins, as a decimal string")]
    public string Price = "0";
    public Text PriceText;
    public GameObject PriceHolder;
    public GameObject LockIcon;

    private bool _isUnlocked;

    public bool IsUnlocked
    {
        get { return _isUnlocked; }
        set
        {
            _isUnlocked = value;
            LockIcon.SetActive(!value);
        }
    }

    /// <summary>
    /// The price on the coin balance's scale (x1000), as ClickerManager.CoinTimesTen keeps it.
    /// </summary>
    public BigInteger PriceTimesTen
    {
        get { return new BigInteger(Price) * 1000; }
    }

    private void Awake()
    {
        PriceText.text = NumberModifier.ModifyNumber(Price, false);
    }

    public void HidePrice()
    {
        PriceHolder.SetActive(false);
    }
}
