/*
 * Right-hand panel for an installed app. It rebuilds its list with one CashOutBoxManager per
 * backbone_meta offer and passes each box the dialog so it can refresh the balance. With no
 * offers, the list is hidden and a not-available text shows instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class CashOutInstaller : CashOutPanelBase {

	public CashOutDialog dialog;
	public Transform itemList;
	public GameObject cashoutBoxPrefab;

	public GameObject notAvailableText;

	protected override void Start () {
		base.Start ();

	}

	public override void Init(string appId) {
		base.Init (appId);

		//remove all previous items
		foreach (Transform child in itemList) {
			GameObject.Destroy(child.gameObject);
		}

		// Indexes the config directly; CashOutDialog only shows this panel after confirming the
		// key exists and is active.
		List<BackboneCashoutMeta> items = App.param.cashOutConfig [appId].backbone_meta;

		itemList.gameObject.SetActive (items.Count > 0);
		notAvailableText.SetActive (items.Count == 0);
		if (items.Count > 0) {
			foreach (BackboneCashoutMeta item in items) {
				GameObject x = Instantiate (cashoutBoxPrefab);
				x.transform.SetParent (itemList, false);
				x.SetActive (true);
				CashOutBoxManager s = x.GetComponent<CashOutBoxManager> ();
				s.initPanel (dialog, appId, item);
			}
		}

	}


}
