/*
 * Shows the daily bonus breakdown: a base bonus, one BonusAddonShield row per active cash-out app,
 * and a total scaled by the player's status multiplier. ShowDialog decides whether the bonus can
 * be claimed by comparing now with the last claim time plus the interval. When it cannot, a
 * countdown reopens the dialog after the wait. SetUpDialog staggers the row animations with
 * accumulated delays and reveals the subtotal and total after the last row. AcceptBonus credits
 * chips and gems locally on mobile, or otherwise asks the network service to send the bonus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DailyBonusDialog : DialogManagerBase {

	public GameObject accessButton;
	public GameObject bottomCloseButton;

	public GameObject bottomPanelActive;
	public GameObject bottomPanelPassive;

	public Text counterDown;
	public Text originBonus;
	public Text subtotalBonus;
	public Text totalBonus;

	[Space]
	public Text totalRewardLabel;
	public GameObject GemSection;
	public Text GemNum;

	public GameObject addonShieldPrefab;
	public Transform verticalPanel;

	private int totalNum;
	private int totalGems;

	public float delayPerItem = 0.8f;
	public float delayPerItemNotActive = 0.3f;

	private List<BonusAddonShield> apps = new List<BonusAddonShield>();


	private bool isBonusReady = true;

	public override void ShowDialog(object data)
	{
		// Must be computed before SetUpDialog, because both the row animations and the delays
		// depend on it.
		isBonusReady = System.DateTime.Now > SESSION.sm.GetLastBonusDate().AddSeconds(SESSION.sm.GetDailyBonusInterval());
		base.ShowDialog(data);
		SetUpDialog ();

		// Hidden until totalSet reveals the totals after its wait, so the bonus cannot be accepted
		// before totalNum and totalGems are shown.
		accessButton.SetActive (false);
		bottomCloseButton.SetActive (!isBonusReady);
		bottomPanelActive.SetActive (isBonusReady);
		bottomPanelPassive.SetActive (!isBonusReady);

		if (!isBonusReady) {
			StartCoroutine (updateCouterdown ());
		}
	}

	IEnumerator updateCouterdown() {
		System.DateTime nextBonus = SESSION.sm.GetLastBonusDate().AddSeconds(SESSION.sm.GetDailyBonusInterval());
		System.TimeSpan ts=nextBonus - System.DateTime.Now;
		// Ticks once a second; once the time is up it waits 2 s more and reopens the dialog in its
		// claimable state.
		while (ts.TotalSeconds > 0) {
			ts = nextBonus - System.DateTime.Now;
			counterDown.text = GameUtils.TimeSpanToCounterDown(ts);
			yield return new WaitForSeconds (1f);
		}
		yield return new WaitForSeconds (2f);
	
		HideDialog ();
		DialogSupervisor.THIS.ShowDialog ("DailyBonus", null);
	}

	public void AcceptBonus() {
		
		bool onDevice = SESSION.isMobile;
		if (onDevice) {
			// Only the mobile path records the claim time locally.
			SESSION.sm.SetLastBonusDate(System.DateTime.Now);
			SESSION.vi.UpdateChipsFromOutside (totalNum);
			SESSION.vi.UpdateGems(totalGems);

			HideDialog();
		} else {
			SESSION.NetworkService.SendDailyBonus(); 

			HideDialog();
			DialogSupervisor.THIS.ShowDialog ("BonusSent", null);
		}

	}

	public void SetUpDialog () {
		originBonus.text = App.param.dailyBonus.ToString ("n0");

		// remove all previous items
		foreach (Transform child in verticalPanel) {
			GameObject.Destroy(child.gameObject);
		}
		apps.Clear ();

		// Each row starts after the delays of the rows before it. With ready rows installed, not
		// installed, installed, the rows start at 0, 0.8 and 1.1 s and the total appears at 1.9 s.
		float addonDalay = 0;

		int totalAddon = App.param.dailyBonus;
		foreach (KeyValuePair<string, CashOutAppMeta> kvp in App.param.cashOutConfig) {
			CashOutAppMeta app = kvp.Value;

			if (!app.active) 
				continue;
				GameObject item = Instantiate(addonShieldPrefab);
				item.transform.SetParent(verticalPanel, false);
				item.SetActive(true);
				BonusAddonShield s = item.GetComponent<BonusAddonShield>();

				s.Init(kvp.Value, addonDalay, isBonusReady);
				bool appInstalled = SESSION.NetworkService.appInstalled (kvp.Value.appId);
				if (appInstalled) {
					if (isBonusReady) {
						addonDalay += delayPerItem;
					}
					// The add-on is counted for every installed app, even when the bonus is not
					// ready.
					totalAddon += App.param.dailyBonusAddon;
				} else {
					addonDalay += delayPerItemNotActive;
				
				}			


		}

		StatusInfoMeta sim = SlotUtils.GetStatusInfoMeta ();

		StartCoroutine (totalSet (addonDalay, totalAddon, sim));
	}

	IEnumerator totalSet(float delay, int num, StatusInfoMeta sim) {
		GemSection.SetActive (false);
		subtotalBonus.text = "---";
		totalBonus.text = "---";

		totalRewardLabel.text = App.text ("daily_total_reward", "status", sim.statusName);
		 
		// With dailyBonus 1000, two installed apps at 500 each and multiplier 2, the subtotal is
		// 2000, the total 4000 and the gems 2.
		totalNum = sim.mult*num;
		totalGems = sim.mult;

		yield return new WaitForSeconds (delay);
		subtotalBonus.text = num.ToString ("n0");

		yield return new WaitForSeconds (0.5f);
		totalBonus.text = totalNum.ToString ("n0");
		// Enabled only once the totals that AcceptBonus will credit are on screen.
		accessButton.SetActive (true);
		GemNum.text = totalGems.ToString();
		GemSection.SetActive (true);
	}


}
