/*
 * Shop screen that shows the player's currency and one row per regular pack. Start clears the
 * currency label and asks the market module for the value of currency "1", writing it when the
 * reply arrives. It then hooks up the close button and loads the packs. Each pack becomes a
 * PrefabRegShopItem under PackRegShopCollection, filled by ShopItemDemo.SetContent.
 */
using Assets.Scripts.Renvetra.Onyx.Object;
using Renvetra.Onyx.Core;
using Renvetra.Onyx.Unity;
using Renvetra.Onyx.Unity.Object;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Renvetra.Onyx.Market.Core.Responses;
using Renvetra.Onyx.Core.Messages.Responses;

public class ShopDemo : MonoBehaviour {

	public Text MyCurrency;

	public RectTransform PackRegShopCollection;

	public GameObject PrefabRegShopItem;

	public Button BtnClose;

	// Use this for initialization
	void Start () {

		// The label stays blank until the asynchronous reply arrives.
		MyCurrency.text = string.Empty;

		OnyxManager.Instance.Market.GetCurrencyValue("1", delegate(UserCurrencyValueResponse response) {

			MyCurrency.text = response.NewCurrencyValue.ToString();
		});

		BtnClose.onClick.AddListener (CloseUI);
		LoadPackRegShop ();
	}

	// Update is called once per frame
	void Update () {

	}

	public void CloseUI(){
		OnyxManager.Instance.Market.HideMarketUI();
	}

	private void LoadPackRegShop(){

        RegShopObject packItems = OnyxManager.Instance.Market.CreateRegShop();
		// The response is not inspected; rows are built from whatever ItemPacks holds when loading
		// completes.
		packItems.LoadData (delegate(ServerResponseMessage response) {
			SetPackRegShop(packItems.ItemPacks);
		});
	}

	private void SetPackRegShop(List<ItemPackRegObject> ItemPacks){
		foreach (ItemPackRegObject data in ItemPacks) {
			GameObject row = GameObject.Instantiate(PrefabRegShopItem,Vector2.zero,Quaternion.identity);
			row.transform.SetParent(PackRegShopCollection.transform);
			// Resets the local scale, which SetParent changes while it keeps the world scale.
			row.transform.localScale = Vector3.one;

			ShopItemDemo item = row.GetComponent<ShopItemDemo>();
			item.SetContent(data);
		}
	}
}
