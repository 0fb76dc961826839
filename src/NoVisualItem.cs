/*
 * Displays one shop row for an upgrade: its name with level progress, a formatted price, a rate
 * line, an icon and a tooltip. The row also has lock panels that are hidden once the upgrade's
 * stored level is above zero. A manager assigns the row's index through SetPassiveItem, and after
 * that a buy click raises OnUpgradePassive with that index. Reaching maxLevel switches the name to
 * a max-level label and hides the price and buy button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NoVisualItem : MonoBehaviour {
    public UnityAction<int> OnUpgradePassive = i => { };

    public HelpButtonController HelpButton;

    public Text itemNameDisplay;
    public Text itemPriceDisplay;
    public Text cpsDisplay;
    public Text tooltipText;

    public Image itemIcon;
    public Image itemPriceIcon;

    public Button buyButton;
    public GameObject[] LockPanel;

    public int level = 1;
    public int maxLevel = 50;
    public int PassiveIndex;

    public string price = "0";

    public Text LockText;

    public string itemName;
    public int ItemIndex;

    string _cityIndex;

    void Awake() {
        // A stored city of 0 gives an empty string, so city 0 keys carry no prefix. Any other city
        // number becomes a prefix in CheckPassiveItem.
        _cityIndex = PlayerPrefs.GetInt("tm_city", 0) != 0 ? PlayerPrefs.GetInt("tm_city", 0).ToString() : string.Empty;
    }

    // Use this for initialization
    void Start() {
        CheckPassiveItem();

        // The lock label names the terminal upgrade at this item's PassiveIndex.
        var lockName = ClickerManager.Instance.MyTerminal.Upgrades[PassiveIndex].NameLabel;
        LockText.text = "Butuh: " + lockName;
    }

    public void CheckPassiveItem() {
        var prefix = string.Empty;
        if ((_cityIndex != null) && (_cityIndex.Length > 0)) {
            prefix = _cityIndex + "_";
        }
        // Example: city 3 and PassiveIndex 2 read the key tm_plv_3_2, while city 0 reads tm_plv_2.
        // A missing key gives 0 and leaves the lock panels as they are.
        var plv = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("tm_plv_" + prefix + PassiveIndex, 0);
        // Panels are only hidden here and are never shown again.
        if (plv > 0) {
            for (var i = 0; i < LockPanel.Length; i ++) {
                LockPanel[i].SetActive(false);
            }
        }
    }

    public void SetPassiveItem(int itemIndex) {
        ItemIndex = itemIndex;
        // Each call adds another listener to the button.
        buyButton.onClick.AddListener(UpgradePassive);
    }

    void UpgradePassive() {
        OnUpgradePassive(ItemIndex);
    }

    public void SetLevel(int level, int threshold) {
        this.level = level;

        SetDisplayName(threshold);
        CheckLevel();
    }

    public int GetLevel() {
        return this.level;
    }

    public void SetItemName(string name, int threshold) {
        itemName = name;

        SetDisplayName(threshold);
    }

    void SetDisplayName(int threshold) {
        if (level < maxLevel) {
            // Example: level 12 with threshold 25 shows "Name [12/25]". At or above maxLevel the
            // count is replaced by the max label.
            itemNameDisplay.text = itemName + " [" + level + "/" + threshold + "]";
        }
        else {
            itemNameDisplay.text = itemName + " MAX LVL";
        }
    }

    public string GetItemName() {
        return this.itemName;
    }

    public void SetItemPrice(ScottGarland.BigInteger price) {
        // Stored as the BigInteger's string form, which NoVisualShopManager.CheckPrice parses back
        // into a BigInteger.
        SetItemPrice(price.ToString());
    }

    public void SetItemPrice(string price) {
        this.price = price;

        SetDisplayPrice();
    }

    void SetDisplayPrice() {
        itemPriceDisplay.text = NumberModifier.ModifyNumber(price, false);
    }

    public string GetPrice() {
        return this.price;
    }

    public void SetCps(string cps, string currentCPS) {
        cpsDisplay.text = NumberModifier.ModifyNumber(currentCPS, true) +
            "/dtk (+" + NumberModifier.ModifyNumber(cps, true) + ")";
    }

    public void SetItemIcon(Sprite newIcon) {
        itemIcon.sprite = newIcon;
    }

    void CheckLevel() {
        // This only hides. Lowering the level later does not bring the price or button back.
        if (level >= maxLevel) {
            itemPriceIcon.gameObject.SetActive(false);
            itemPriceDisplay.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(false);
        }
    }

    public void SetTooltipText(string text) {
        tooltipText.text = text;
    }
}
