/*
 * Displays one shop item row: a name with its level, a price string, an icon and a rate line whose
 * wording depends on which rate setter was called last. SetPassiveItem wires the buy button to
 * OnUpgradePassive with the row's index, so a listener decides what an upgrade does. Level changes
 * redraw the name and, at maxLevel, hide the price and the buy button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ScottGarland;

public class Item : MonoBehaviour
{
    [SerializeField] public HelpButtonController HelpButton;
    [SerializeField] public Text itemNameDisplay;
    [SerializeField] public Text itemPriceDisplay;
    [SerializeField] public Text cpsDisplay;
    [SerializeField] public Image itemIcon;
    [SerializeField] public Image itemPriceIcon;
    [SerializeField] public Button buyButton;
    [HideInInspector] public string price;
    [HideInInspector] public string itemName;

    #region Local Vars & Callback
    [HideInInspector]
    public int ItemIndex;
    public UnityAction<int> OnUpgradePassive = (int index) => { };
    #endregion

    #region Passive Function
    public void SetPassiveItem(int itemIndex){
        ItemIndex = itemIndex;

        // AddListener adds one more listener on each call, so calling SetPassiveItem twice raises
        // OnUpgradePassive twice per click.
        buyButton.onClick.AddListener(this.UpgradePassive);
    }
    void UpgradePassive()
    {
        OnUpgradePassive.Invoke(ItemIndex);
    }

    public int level = 1;
    public int maxLevel = 50;
    /// <summary>
    /// threshold is only the number shown after the slash; maxLevel alone decides when the row
    /// switches to "MAX LVL".
    /// </summary>
    public void SetLevel(int level, int threshold)
    {
        this.level = level;
        this.SetDisplayName(threshold);
        this.CheckLevel();
    }
    public int GetLevel()
    {
        return level;
    }

    public void SetItemName(string name, int threshold)
    {
        this.itemName = name;
        this.SetDisplayName(threshold);
    }
    private void SetDisplayName(int threshold)
    {
        // Example: level 3 with threshold 10 shows "[3/10]"; once level reaches maxLevel the
        // counter is replaced by "MAX LVL".
        if(level < maxLevel){
            itemNameDisplay.text = itemName + " [" + level + "/" + threshold + "]";
        }else{
            itemNameDisplay.text = itemName + " MAX LVL";
        }
    }
    public string GetItemName()
    {
        return itemName;
    }

    public void SetItemPrice(BigInteger price)
    {
        SetItemPrice(price.ToString());
    }

    public void SetItemPrice(string price)
    {
        this.price = price;
        SetDisplayPrice();
    }
    void SetDisplayPrice()
    {
        itemPriceDisplay.text = NumberModifier.ModifyNumber(price, false);
    }
    public string GetPrice()
    {
        return price;
    }

    public void SetCps(float cps)
    {
        // Whole values go through the long overload to get NumberModifier's formatting; fractions
        // show one decimal, so 2.5 becomes "+2.5".
        if (cps % 1 == 0)
        {
            SetCps((long)cps);
        }
        else
        {
            cpsDisplay.text = "+" + string.Format("{0:F1}", cps) + " per detik";
        }
    }

    /// <summary>
    /// Divides by 100 so one digit stays as tenths, pads to two digits, then drops the tenths digit
    /// when it is 0 or inserts a point. Example: 12340 becomes 123, shown as 12.3; 12000 becomes 12;
    /// 500 becomes 05, shown as 0.5.
    /// </summary>
    public void SetCpsTimesTen(BigInteger cpsTimesTen)
    {
        string rate = (cpsTimesTen / 100).ToString();
        if (rate.Length == 1)
        {
            rate = "0" + rate;
        }
        if (cpsTimesTen / 100 % 10 == 0)
        {
            rate = rate.Substring(0, rate.Length - 1);
        }
        else
        {
            rate = rate.Insert(rate.Length - 1, ".");
        }
        cpsDisplay.text = "+" + NumberModifier.ModifyNumber(rate, true) + " per detik";
    }

    public void SetCps(long cps)
    {
        cpsDisplay.text = "+" + NumberModifier.ModifyNumber(cps.ToString(), true) + " per detik";
    }

    public void SetCps(string cps, string currentCPS)
    {
        // Shows the current total rate followed by the increase in brackets.
        cpsDisplay.text = NumberModifier.ModifyNumber(currentCPS, true) + "/dtk" + " (+" + NumberModifier.ModifyNumber(cps, true) + ")";
    }
    public void SetActiveCPS(string cps)
    {
        cpsDisplay.text = "+" + NumberModifier.ModifyNumber(cps, true) + " per tap";
    }
    public void SetOfflinePercentage(string percentage)
    {
        cpsDisplay.text = percentage + "% setoran nonaktif";
    }
    #endregion

    public void SetItemIcon(Sprite newIcon)
    {
        itemIcon.sprite = newIcon;
    }

    void CheckLevel()
    {
        // Only hides; lowering the level later does not show the price or the button again.
        if(level >= maxLevel){
            itemPriceIcon.gameObject.SetActive(false);
            itemPriceDisplay.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(false);
        }
    }
}
