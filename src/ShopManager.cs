/*
 * Manages the main shop, whose items array has a fixed layout: slot 0 is the offline upgrade, slot
 * 1 the active upgrade, and slots 2 onward the passive upgrades. Public passive methods take a
 * passive index and add 2 to reach the slot, while help buttons use the raw slot index. Each
 * upgrade path raises its own event and then rechecks every buy button against the coin balance
 * from TapController. One help panel at a time is tracked in _helpIndex; a new touch or opening
 * another panel closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ScottGarland;

public class ShopManager : MonoBehaviour {
    public UnityAction OnOfflineUpgraded = () => { },
        OnActiveUpgraded = () => { };

    public UnityAction<int> OnPassiveUpgraded = idx => { };

    public GameObject ShopPanel;

    public Item[] items;
    public TapCounterController TapController;

    bool _isHelpActive;

    int _helpIndex = -1;

    private void Start() {
        // Starting at 2 maps slot i to passive index i - 2. With 7 items, the passive indexes are
        // 0 to 4.
        for (int i = 2; i < items.Length; i++) {
            items[i].SetPassiveItem(i - 2);
            items[i].OnUpgradePassive += DoPassiveUpgrade;
        }
        for (int i = 0; i < items.Length; i++) {
            // Help wiring covers every slot, including the offline and active ones, and uses the
            // slot index.
            items[i].HelpButton.OnShowHelp += ShowHelp;
            items[i].HelpButton.Index = i;
        }
    }

    private void Update() {
        if (_helpIndex >= 0) {
            if (Input.touchCount > 0) {
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    CloseHelp();
                }
            }
        }
    }

    public void DoUpgradeOffline() {
        OnOfflineUpgraded();
        LoadShopData();
    }

    public void DoUpgradeActive() {
        OnActiveUpgraded();
        LoadShopData();
    }

    public void DoPassiveUpgrade(int index) {
        OnPassiveUpgraded(index);
        LoadShopData();
    }

    public void SetPassiveItemMaxLevel(int idx, int maxLevel) {
        items[idx + 2].maxLevel = maxLevel;
    }

    public void SetPassiveItem(int idx, string itemName, BigInteger price,
        int level, string cps, Sprite icon, int threshold, string currentCPS) {
        // Example: with 7 items, idx 5 maps to slot 7 and is ignored. Negative indexes are not
        // checked.
        if (idx + 2 >= items.Length) {
            return;
        }

        items[idx + 2].SetItemName(itemName, threshold);
        items[idx + 2].SetLevel(level, threshold);
        items[idx + 2].SetItemPrice(price);
        items[idx + 2].SetCps(cps, currentCPS);

        if (icon != null) {
            items[idx + 2].SetItemIcon(icon);
        }
    }

    public void SetPassiveItem(
        int idx, string itemName, BigInteger price,
        int level, string cps, int threshold, string currentCPS) {
        SetPassiveItem(idx, itemName, price, level, cps, null, threshold, currentCPS);
    }

    public void SetActiveItemMaxLevel(int maxLevel) {
        items[1].maxLevel = maxLevel;
    }

    public void SetActiveItem(
        string itemName, BigInteger price, int level, int cps, Sprite icon, int threshold) {
        items[1].SetItemName(itemName, threshold);
        items[1].SetItemPrice(price);
        items[1].SetLevel(level, threshold);
        items[1].SetActiveCPS(cps + "");
        items[1].SetItemIcon(icon);
    }

    // No icon and itemName
    public void SetActiveItem(BigInteger price, int level, long cps, int threshold) {
        // Refreshes the price, level and rate of slot 1 and leaves its name and icon alone.
        items[1].SetItemPrice(price);
        items[1].SetLevel(level, threshold);
        items[1].SetActiveCPS(cps + "");
    }

    public void SetActiveItem(BigInteger price, int level, string cps, int threshold) {
        // The same refresh as the overload above, for a rate that is already text.
        items[1].SetItemPrice(price);
        items[1].SetLevel(level, threshold);
        items[1].SetActiveCPS(cps);
    }

    public void SetOfflineItemMaxLevel(int maxLevel) {
        items[0].maxLevel = maxLevel;
    }

    public void SetOfflineItem(
        string itemName, BigInteger price, int level, int percentage, Sprite icon, int threshold) {
        items[0].SetItemName(itemName, threshold);
        items[0].SetItemPrice(price);
        items[0].SetLevel(level, threshold);
        // The percentage is passed as text built from the int.
        items[0].SetOfflinePercentage(string.Empty + percentage);
        items[0].SetItemIcon(icon);
    }

    // No icon and itemName
    public void SetOfflineItem(BigInteger price, int level, string percentage, int threshold) {
        items[0].SetItemPrice(price);
        items[0].SetLevel(level, threshold);
        items[0].SetOfflinePercentage(percentage);
    }

    public Item GetPassiveItem(int idx) {
        // Returns null for slots past the end, using the same offset of 2.
        if (idx + 2 >= items.Length) {
            return null;
        }
        return items[idx + 2];
    }


    void CheckPrice(int index) {
        var price = new BigInteger(items[index].price);
        // A balance equal to the price still enables the button.
        if (price > TapController.GetCoin()) {
            items[index].buyButton.interactable = false;
        }
        else {
            items[index].buyButton.interactable = true;
        }
    }

    public void LoadShopData() {
        // Only prices are rechecked here. Unlike NoVisualShopManager.LoadShopData, there is no
        // lock panel pass.
        for (int i = 0; i < items.Length; i++) {
            CheckPrice(i);
        }
    }

    public void CloseHelp() {
        // The panel is closed only if it is still shown, and the index resets either way.
        if ((_helpIndex >= 0) && items[_helpIndex].HelpButton.IsShown) {
            items[_helpIndex].HelpButton.CloseHelpPanel();
        }
        _helpIndex = -1;
    }

    void ShowHelp(int index) {
        // Opening a different slot's help closes the previous one first.
        if (_helpIndex != index) {
            CloseHelp();
        }
        _helpIndex = index;
    }
}
