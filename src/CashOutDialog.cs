/*
 * Builds the cash-out dialog: a left column with one AppShield per active app in
 * App.param.cashOutConfig, and a right area showing one of three panels. The selected app id lives
 * in SESSION.sm, so SelectApp writes it there and updateRightPanel reads it back. The right side
 * shows the welcome panel when nothing is selected, the user is logged out, or the app is unknown
 * or inactive. Otherwise it shows the installer or non-installer panel, depending on whether the
 * app is installed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CashOutDialog : DialogManagerBase {

	public Text balance;

	public Transform leftPanel;
	public GameObject appShieldPrefab;

	public CashOutPanelBase welcomePanel;
	public CashOutPanelBase installerPanel;
	public CashOutPanelBase noninstallerPanel;

	private List<AppShield> apps = new List<AppShield>();
	private string selectedApp = string.Empty;

	public override void ShowDialog(object data)
	{
		base.ShowDialog(data);

		string selectedApp = SESSION.sm.GetCurrentCashOutAppId ();
		SetUpDialog (selectedApp);
		// Records when the cash-out dialog was last opened.
		SESSION.sm.SetLastCashoutDate (System.DateTime.Now);
	}

	public void SetUpDialog(string appId) {
		// remove all previous items
		foreach (Transform child in leftPanel) {
			// Destroy takes effect at the end of the frame, so old shields briefly coexist with
			// the new ones.
			GameObject.Destroy(child.gameObject);
		}
		apps.Clear ();

		foreach (KeyValuePair<string, CashOutAppMeta> kvp in App.param.cashOutConfig) {
			CashOutAppMeta app = kvp.Value;
			
			if (!app.active) 
				continue;
			GameObject item = Instantiate(appShieldPrefab);
			item.transform.SetParent(leftPanel, false);
			item.SetActive(true);
			AppShield s = item.GetComponent<AppShield>();

			apps.Add(s);

			// Shields get the dialog so they can call back into SelectApp.
			s.Init(app, this);
		}

		SelectApp (appId);
		updateRightPanel ();
		UpdateBalanace();
	}

	public void SelectApp(string appId) {
		selectedApp = appId;
		foreach (AppShield s in apps) {
			s.updateSelection(appId);
		}
		SESSION.sm.SetCurrentCashOutAppId (appId);
		updateRightPanel ();
	}

	public void UpdateBalanace() {
		int b = SESSION.sm.GetChips();
		balance.text = b.ToString("n0");
	}

	private void updateRightPanel() {
		// All three panels are hidden first so that at most one is shown afterwards.
		welcomePanel.Hide ();
		installerPanel.Hide ();
		noninstallerPanel.Hide ();
		string appId = SESSION.sm.GetCurrentCashOutAppId ();

		if (string.IsNullOrEmpty(appId) || !SESSION.NetworkService.IsUserLoggedIn()) {
			welcomePanel.Init (appId);
			return;
		} 
	
		// Checking the key first keeps the indexer from throwing on an id that is not in the
		// config.
		bool gameExists = App.param.cashOutConfig.ContainsKey (appId) && App.param.cashOutConfig [appId].active;
		if (gameExists) { 
			bool gameInstalled = SESSION.NetworkService.appInstalled(appId);
			if (gameInstalled)
				installerPanel.Init (appId);
			else 
				noninstallerPanel.Init (appId);

		} else {
			welcomePanel.Init (appId);
		}		

	}


}
