using Renvetra.Onyx.Unity;
using Renvetra.Onyx.Unity.Object;
using SellaVan.MoreGames;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    /// <summary>
    /// The sample scene of the SDKs: OnyxExample (its jobs run from its context menu), buttons that
    /// open the Onyx market and quest panels and claim a voucher, MoreGamesExample with its icons,
    /// and TestAds.
    /// </summary>
    static void BuildSamples()
    {
        OnyxPrefabs.AddSamples();
        GameObject canvas = Ui.Node("Canvas", null, typeof(Canvas));
        Ui.Button("Market", canvas, "Toko").onClick.AddListener(() => OnyxManager.Instance.Market.ShowMarketUI());
        Ui.Button("Quest", canvas, "Misi").onClick.AddListener(() => OnyxManager.Instance.Quest.ShowQuestUI());
        Text voucherCode = Ui.Label("VoucherCode", canvas, "ANGKOT100");
        Ui.Button("ClaimVoucher", canvas, "Klaim Voucher").onClick.AddListener(() =>
            new VoucherManager().CreateClaim().Claim(voucherCode.text, r => Debug.Log("Voucher " + voucherCode.text + ": " + r.ErrorCode)));
        Ui.Button("VoucherHistory", canvas, "Riwayat Voucher").onClick.AddListener(() =>
        {
            VoucherHistory history = new VoucherManager().CreateHistory();
            history.LoadData(r => Debug.Log("Voucher history: " + r.ErrorCode + ", " + history.Vouchers.Count + " voucher"));
        });

        MoreGamesExample moreGames = Ui.Node("MoreGamesExample", canvas).AddComponent<MoreGamesExample>();
        moreGames.MoreGamesHandler = moreGames.gameObject.AddComponent<MoreGames>();
        moreGames.Icons = Ui.Icons(moreGames.gameObject, 3);
        new GameObject("TestAds").AddComponent<TestAds>();
    }
}
