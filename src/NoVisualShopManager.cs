/*
 * Connects an array of NoVisualItem rows to upgrade logic and the coin balance. Start gives each
 * row its array index for both buying and help. A buy click comes back through NoVisItemUpgrade
 * and is forwarded as OnNoVisUpgraded. Then every row's buy button and lock panels are refreshed
 * against the current coins. One help panel at a time is tracked in _helpIndex, which is -1 when
 * none is open.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ScottGarland;

public class NoVisualShopManager : MonoBehaviour {
    public UnityAction<int> OnNoVisUpgraded = idx => { };

    public GameObject NVShopPanel;

    public NoVisualItem[] items;
    public TapCounterController TapController;

    bool _isHelpActive;

    int _helpIndex = -1;

    // Use this for initialization
    void Start() {
        for (var i = 0; i < items.Length; i ++) {
            items[i].SetPassiveItem(i);
            items[i].OnUpgradePassive += NoVisItemUpgrade;
            items[i].HelpButton.Index = i;
            items[i].HelpButton.OnShowHelp += ShowHelp;
        }
    }

    // Update is called once per frame
    void Update() {
        if (_helpIndex >= 0) {
            if (Input.touchCount > 0) {
                // While a help panel is open, a touch starting with the first finger anywhere
                // closes it.
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    CloseHelp();
                }
            }
        }
    }

    public void NoVisItemUpgrade(int index) {
        OnNoVisUpgraded(index);
        LoadShopData();
    }

    public void SetPassiveItemMaxLevel(int idx, int maxLevel) {
        items[idx].maxLevel = maxLevel;
    }

    public void SetPassiveItem(int idx, string itemName, BigInteger price,
        int level, string cps, Sprite icon, int threshold, string currentCPS, string tooltip) {
        // Indexes past the end are ignored; negative ones are not checked.
        if (idx >= items.Length) {
            return;
        }

        items[idx].SetItemName(itemName, threshold);
        // Runs after SetItemName, so the name text is rebuilt with the new level; both calls
        // format it.
        items[idx].SetLevel(level, threshold);
        items[idx].SetItemPrice(price);
        items[idx].SetCps(cps, currentCPS);

        items[idx].SetTooltipText(tooltip);

        // A null icon keeps the current sprite, which the shorter overload relies on.
        if (icon != null) {
            items[idx].SetItemIcon(icon);
        }
    }

    public void SetPassiveItem(
        int idx, string itemName, BigInteger price,
        int level, string cps, int threshold, string currentCPS, string tooltip) {
        SetPassiveItem(idx, itemName, price, level, cps, null, threshold, currentCPS, tooltip);
    }

    public NoVisualItem GetPassiveItem(int idx) {
        if (idx >= items.Length) {
            return null;
        }
        return items[idx];
    }


    void CheckPrice(int index) {
        var price = new BigInteger(items[index].price);
        // A price equal to the coin balance still enables buying. Only a strictly larger price
        // disables it.
        if (price > TapController.GetCoin()) {
            items[index].buyButton.interactable = false;
        }
        else {
            items[index].buyButton.interactable = true;
        }
    }

    public void LoadShopData() {
        for (var i = 0; i < items.Length; i ++) {
            CheckPrice(i);
            items[i].CheckPassiveItem();
        }
    }

    public void CloseHelp() {
        // The panel is closed only if it is still shown; the index resets either way.
        if ((_helpIndex >= 0) && items[_helpIndex].HelpButton.IsShown) {
            items[_helpIndex].HelpButton.CloseHelpPanel();
        }
        _helpIndex = -1;
    }

    void ShowHelp(int index) {
        // Picking another row closes the previous help first. Picking the same row just keeps it
        // tracked.
        if (_helpIndex != index) {
            CloseHelp();
        }
        _helpIndex = index;
    }
}
