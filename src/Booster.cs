/*
 * Displays one purchasable booster entry: a name, a description, an icon and a price kept as a
 * decimal string and shown through NumberModifier. Each setter stores its value and refreshes the
 * matching text at once, and Start repaints all three texts from the stored fields.
 * SetDiscountPrice replaces the price and shows the percentage saved against the previous price.
 */
using UnityEngine;
using UnityEngine.UI;
using ScottGarland;

public class Booster : MonoBehaviour
{
    #region Booster Variables
    [SerializeField] public Image boosterIcon;
    [SerializeField] public Text boosterNameDisplay;
    [SerializeField] public Text boosterDescDisplay;
    [SerializeField] public Text priceDisplay;
    [SerializeField] public Text DiscountText;
    [Space(5)]
    [SerializeField] public GameObject BuyButton;
    [SerializeField] public GameObject DoneIcon;
    [SerializeField] public GameObject Bonus50Icon;
    [SerializeField] public GameObject DiscountIcon;
    /// <summary>
    /// Text objects that BoosterManager hides when the permanent item is owned.
    /// </summary>
    [SerializeField] public GameObject[] Texts;
    [Space(5)]
    [SerializeField] public HelpButtonController HelpButton;
    
    [HideInInspector] public string boosterName;
    [HideInInspector] public string boosterDesc;
    [HideInInspector] public string price;
    #endregion
    #region Unity Function
    void Start()
    {
        SetBoosterNameDisplay();
        SetBoosterDescDisplay();
        SetPriceDisplay();
    }
    #endregion
    #region Setter Getter
    public void SetBoosterDesc(string desc)
    {
        boosterDesc = desc;
        SetBoosterDescDisplay();
    }
    private void SetBoosterDescDisplay()
    {
        boosterDescDisplay.text = boosterDesc;
    }

    public void SetBoosterName(string name)
    {
        boosterName = name;
        SetBoosterNameDisplay();
    }
    private void SetBoosterNameDisplay()
    {
        boosterNameDisplay.text = boosterName;
    }
    public void SetBoosterIcon(Sprite icon)
    {
        boosterIcon.sprite = icon;
    }

    /// <summary>
    /// price must already hold the old value, because it is read before SetPrice overwrites it.
    /// </summary>
    public void SetDiscountPrice(string discPrice)
    {
        BigInteger current = new BigInteger(price);
        BigInteger store = new BigInteger(discPrice);

        SetPrice(discPrice);

        Debug.Log("Current: " + current);
        Debug.Log("Store: " + store);

        if (DiscountIcon != null && current > store)
        {
            // Worked out in BigInteger, so prices of any size give the whole-percent discount.
            int percent = int.Parse((100 * (current - store) / current).ToString());

            // The division truncates: old 1000 and new 750 give 25%, while 999 and 900 give 9900 /
            // 999 = 9%.
            priceDisplay.color = Color.green;

            DiscountIcon.SetActive(true);
            DiscountText.text = percent + "%";
        }
        else
        {
            // A new price equal to or above the old one hides the badge.
            DiscountIcon.SetActive(false);
        }

    }

    public void SetPrice(string price)
    {
        this.price = price;
        SetPriceDisplay();
    }

    public void SetPrice(BigInteger price)
    {
        SetPrice(price.ToString());
    }

    private void SetPriceDisplay()
    {
        priceDisplay.text = NumberModifier.ModifyNumber(price, false);
    }
    #endregion
}
