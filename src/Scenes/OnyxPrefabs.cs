/*
 * Registers the Onyx panels under Resources paths, building each inside Host.AssetScope. The
 * market and quest panels each carry a separate item template with no parent. Their scripts get
 * labels, a list parent and a close button. AddSamples is separate: it creates the OnyxExample
 * object with fixed account and game values in whichever scene calls it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Onyx SDK's Resources prefabs (the panels its managers show) and the OnyxExample sample.
/// </summary>
public static class OnyxPrefabs
{
    public static void Register()
    {
        using (Host.AssetScope())
        {
            // Nothing in the code fills these three panels.
            Resources.Register("Auth Panel", Ui.Node("Auth Panel", null));
            Resources.Register("Achievement/Achievement Panel UI", Ui.Node("Achievement Panel UI", null));
            Resources.Register("Leaderboard/LB Panel", Ui.Node("LB Panel", null));

            GameObject market = Ui.Node("Market UI", null);
            ShopDemo shop = market.AddComponent<ShopDemo>();
            shop.MyCurrency = Ui.Label("MyCurrency", market, "");
            // The cast is valid because Ui.Node always adds a RectTransform.
            shop.PackRegShopCollection = (RectTransform)Ui.Node("Packs", market).transform;
            shop.BtnClose = Ui.Node("Close", market).AddComponent<Button>();
            // The item template has no parent, so it is not part of the registered market panel.
            shop.PrefabRegShopItem = Ui.Node("Pack Item", null);
            // Every item label starts at "0". ShopItemDemo is added after its labels and button
            // exist.
            foreach (string name in new[] { "Title", "Price", "TimeLimit", "Content", "CurrencyValue" })
            {
                Ui.Label(name, shop.PrefabRegShopItem, "0");
            }
            Ui.Node("Button", shop.PrefabRegShopItem).AddComponent<Button>();
            shop.PrefabRegShopItem.AddComponent<ShopItemDemo>();
            Resources.Register("Market/Market UI", market);

            GameObject quest = Ui.Node("Quest UI", null);
            QuestUi questUi = quest.AddComponent<QuestUi>();
            questUi.ParentEvents = (RectTransform)Ui.Node("Quests", quest).transform;
            questUi.BtnClose = Ui.Node("Close", quest).AddComponent<Button>();
            // Like the shop item, the quest item template has no parent. Its four labels hang
            // directly under it.
            questUi.PrefabQuestItem = Ui.Node("Quest Item", null);
            QuestItem item = questUi.PrefabQuestItem.AddComponent<QuestItem>();
            item.Title = Ui.Label("Title", item.gameObject, "");
            item.Desc = Ui.Label("Desc", item.gameObject, "");
            item.EndDate = Ui.Label("EndDate", item.gameObject, "");
            item.Events = Ui.Label("Events", item.gameObject, "");
            Resources.Register("Quest/Quest UI", quest);
        }
    }

    /// <summary>
    /// The sample object whose context menu runs the SDK's jobs against the stand-in server.
    /// </summary>
    public static void AddSamples()
    {
        // Each call adds a new OnyxExample to the scene being built and fills its fields right
        // after AddComponent.
        OnyxExample sample = new GameObject("OnyxExample").AddComponent<OnyxExample>();
        sample.Email = "pemain@example.com";
        sample.Password = "rahasia";
        sample.GoogleToken = "google-id-token";
        sample.FbId = "100001";
        sample.FbToken = "fb-access-token";
        sample.gameId = "5";
        sample.leaderboardId = "1";
    }
}
