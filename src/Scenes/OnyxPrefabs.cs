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
            Resources.Register("Auth Panel", Node("Auth Panel", null));
            Resources.Register("Achievement/Achievement Panel UI", Node("Achievement Panel UI", null));
            Resources.Register("Leaderboard/LB Panel", Node("LB Panel", null));

            GameObject market = Node("Market UI", null);
            ShopDemo shop = market.AddComponent<ShopDemo>();
            shop.MyCurrency = Node("MyCurrency", market).AddComponent<Text>();
            shop.PackRegShopCollection = (RectTransform)Node("Packs", market).transform;
            shop.BtnClose = Node("Close", market).AddComponent<Button>();
            shop.PrefabRegShopItem = Node("Pack Item", null);
            foreach (string name in new[] { "Title", "Price", "TimeLimit", "Content", "CurrencyValue" })
            {
                Node(name, shop.PrefabRegShopItem).AddComponent<Text>().text = "0";
            }
            Node("Button", shop.PrefabRegShopItem).AddComponent<Button>();
            shop.PrefabRegShopItem.AddComponent<ShopItemDemo>();
            Resources.Register("Market/Market UI", market);

            GameObject quest = Node("Quest UI", null);
            QuestUi questUi = quest.AddComponent<QuestUi>();
            questUi.ParentEvents = (RectTransform)Node("Quests", quest).transform;
            questUi.BtnClose = Node("Close", quest).AddComponent<Button>();
            questUi.PrefabQuestItem = Node("Quest Item", null);
            QuestItem item = questUi.PrefabQuestItem.AddComponent<QuestItem>();
            item.Title = Node("Title", item.gameObject).AddComponent<Text>();
            item.Desc = Node("Desc", item.gameObject).AddComponent<Text>();
            item.EndDate = Node("EndDate", item.gameObject).AddComponent<Text>();
            item.Events = Node("Events", item.gameObject).AddComponent<Text>();
            Resources.Register("Quest/Quest UI", quest);
        }
    }

    /// <summary>
    /// The sample object whose context menu runs the SDK's jobs against the stand-in server.
    /// </summary>
    public static void AddSamples()
    {
        OnyxExample sample = new GameObject("OnyxExample").AddComponent<OnyxExample>();
        sample.Email = "pemain@example.com";
        sample.Password = "rahasia";
        sample.GoogleToken = "google-id-token";
        sample.FbId = "100001";
        sample.FbToken = "fb-access-token";
        sample.gameId = "5";
        sample.leaderboardId = "1";
    }

    static GameObject Node(string name, GameObject parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }
}
