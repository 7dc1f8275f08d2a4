/*
 * Drives one cash-out offer box. initPanel stores the offer's app id, count, price and type, shows
 * its texts and loads its picture from a URL. Pressing the button checks the local chip balance
 * against the price, then either sends a "cashout" action through the backbone service or shows
 * the no-funds state. The reply callback decrypts and parses the answer and settles the box as
 * done or fail. One status string picks which of five child objects is visible, and each status
 * change also refreshes the owning dialog's balance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using MiniJSON;

public class CashOutBoxManager : MonoBehaviour {

	public RawImage itemPic;
	public Text desc;
	public Text addon;
	public Text priceText;
	public GameObject button;
	public GameObject progress;
	public GameObject resultDone;
	public GameObject resultFail;
	public GameObject noFund;

	private CashOutDialog dialog;
	private string status;

	private string appId;
	private int num;
	private int price;
	private string type;

	public void initPanel(CashOutDialog dialog, string appId, BackboneCashoutMeta item) {
		this.dialog = dialog;
		status = "normal";
		updateStatus();
		desc.text = item.description;
		addon.text = item.textAddon;
        priceText.text = item.price.ToString("n0");

		this.appId = appId;
		this.num = item.num;
		this.price = item.price;
		this.type = item.type;

		StartCoroutine (loadImage(item.imageUrl));
	}

	IEnumerator loadImage(string url) 
	{
		WWW imageURLWWW = new WWW (url);
		yield return imageURLWWW;
		// On a download error or missing texture, the prefab's existing picture stays in place.
		if (imageURLWWW.error == null && (imageURLWWW.texture != null))
		{
			itemPic.texture = imageURLWWW.texture; 
		} 
	}

	public void buttonPressed() {
		int chips = SESSION.sm.GetChips();
		// A balance exactly equal to the price is enough.
		if (chips >= price) {
			string appUid = SESSION.NetworkService.getAppUserId (appId);
			// Text fields are quoted and num and price go in as bare numbers, for example
			// "type":"x","num":3,"price":500.
			PostPackData packData = new PostPackData () {
				actionId = "cashout",
				data = "{\"appid\":\"" + appId + "\",\"userid\":\"" + appUid + "\",\"type\":\"" + type + "\",\"num\":" + num + ",\"price\":" + price + "}"
			};
			SESSION.backboneService.Send (packData, cashoutCallback);
			status = "progress";
			string bundleName = App.param.cashOutConfig[appId].nameBundle;
			string appNamet = App.text(bundleName);
			SESSION.communicationManager.Logger("Cashout to " + appNamet + ". Type: " + type + ", num="+num+", price="+price);
		} else {
			status = "nofund";
		}
		updateStatus();
	}

	private void cashoutCallback(string json) {

		try {
			json = SESSION.backboneService.DecryptResponse(json);
		} catch (System.Exception) {
			status = "fail";
			updateStatus ();
			return;
		}

		Dictionary <string, object> questResult = Json.Deserialize (json) as Dictionary<string, object> ;

		// Fail is the default: a missing code, unparsable JSON or any nonzero code all end here.
		status = "fail";
		if (questResult != null && questResult.ContainsKey ("code")) {
			int resultCode = System.Convert.ToInt16 (questResult ["code"]);
			if (resultCode == 0) { // success 
				// The chips deducted are the price the server returns, not the box's own price
				// field.
				int price = System.Convert.ToInt32 (questResult ["price"]);
				SESSION.vi.UpdateChipsFromOutside (-1 * price);
				status = "done";
			} 
		}

		updateStatus ();
	}

	/// <summary>
	/// For the five known statuses exactly one of these objects is active.
	/// </summary>
	private void updateStatus() {
		button.SetActive (status == "normal");
		progress.SetActive (status == "progress");
		resultDone.SetActive (status == "done");
		resultFail.SetActive (status == "fail");
		noFund.SetActive (status == "nofund");
		// Also refreshes the balance after a success has deducted chips.
		dialog.UpdateBalanace ();
	}

}
