/*
 * Drives one shop row. Awake looks up its child widgets by name and wires up the buy button.
 * SetContent then stores the pack and writes its text; it must run before any click, because
 * BuyPack calls DataPack. After a purchase reply, the row's own CurrencyValue label is lowered by
 * the displayed price.
 */
using Assets.Scripts.Renvetra.Onyx.Object;
using Renvetra.Onyx.Core.Error;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

using Renvetra.Onyx.Unity.Object;
using Renvetra.Onyx.Market.Core.Responses;
using Renvetra.Onyx.Market.Core.Responses.Data;

public class ShopItemDemo : MonoBehaviour {

	
	private Text Title;	
	private Text Price;
	private Text DateTime;
	private Text ContentPack;
	
	private Button btnBuy;

	private ItemPackRegObject DataPack;
	private Text CurrencyValue;

	// Use this for initialization
	void Awake () {
		// Children named Title, Price, TimeLimit, Content, Button and CurrencyValue must exist;
		// otherwise Find returns null and the GetComponent call throws.
		Title 		= transform.Find("Title").GetComponent<Text>();
		Price 		= transform.Find("Price").GetComponent<Text>();
		DateTime	= transform.Find("TimeLimit").GetComponent<Text>();
		ContentPack	= transform.Find("Content").GetComponent<Text>();
		btnBuy		= transform.Find("Button").GetComponent<Button>();
		CurrencyValue = transform.Find("CurrencyValue").GetComponent<Text>();


		btnBuy.onClick.AddListener( BuyPack );
	}

	// Update is called once per frame
	void Update () {

	}

	private void BuyPack(){
		DataPack.BuyPack (delegate (UserRegularPackBoughtResponse response) {
			// Both labels are parsed back to integers: for example, CurrencyValue "500" and Price
			// "120" become "380". The reply is not checked, and a blank or non-integer label
			// throws FormatException.
			CurrencyValue.text = (int.Parse (CurrencyValue.text) - int.Parse (Price.text)).ToString ();
		});
	}

	public void SetContent( ItemPackRegObject dataToShow ){

		DataPack = dataToShow;
		Title.text = dataToShow.Desc;
		Price.text = dataToShow.Price.ToString();

		if(dataToShow.IsTimeLimited){
            DateTime.text = "'till " + dataToShow.EndTime.ToString();
		}else{
			DateTime.text = string.Empty;
		}

        ContentPack.text = string.Empty;
        int i = 0;
        // Each list is numbered from 0 and adds one line per entry; for example, quantities 3 and
        // 1 give "Item 0 : 3" and "Item 1 : 1".
        foreach (ContainedItems containedItems in dataToShow.ContainedItem) {
            ContentPack.text += "Item "+ i +" : "+ containedItems.Qty + "\n";
            i++;
		}
        
        i = 0;
        foreach(CurrencyGets containedCurrencyGets in dataToShow.ContainedCurrencyGet){
            ContentPack.text += "Currency get "+ i +" : "+ containedCurrencyGets.Value + " + Bonus " + containedCurrencyGets.Bonus + "\n";
            i++;
        }

       	i = 0;
        foreach(CurrencyPaids containedCurrencyPaids in dataToShow.ContainedPaid){
            ContentPack.text += "Contained Paid "+ i +" : "+ containedCurrencyPaids.Cost + " + Disc. " + containedCurrencyPaids.Discount + "\n";
            i++;
        }
	}
}
