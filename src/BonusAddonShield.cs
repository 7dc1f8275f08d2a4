/*
 * Shows one partner app's row in the daily bonus list. Init fills in the name and logo and checks
 * whether the app is installed. It then starts a delayed coroutine that either counts the value up
 * to App.param.dailyBonusAddon or shows zero with the install button and a passive background, and
 * the delay lets the parent dialog stagger its rows. The buttons either start a login and reopen
 * the DailyBonus dialog once logged in, or store this row's app id as the current cash-out app and
 * open the CashOut dialog.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using MiniJSON;


public class BonusAddonShield : MonoBehaviour {

	public Image appPic;
	public Text appName;
	public Text num;
	public GameObject installButton;
	public GameObject loginButton;

	public GameObject bgPassive;
	

	private DialogManagerBase dialog;

	private bool isBonusReady;
	private string appId;


	void Start () {
		installButton.SetActive (false);
		bgPassive.SetActive (false);
	}

	public void Init(CashOutAppMeta app, float delay, bool isBonusReady) {
		appId = app.appId;
		this.isBonusReady = isBonusReady;

		appName.text = App.text(app.nameBundle);
		num.text = string.Empty;
		bool installed = SESSION.NetworkService.appInstalled(appId);

		if (installed) {
			// Only installed apps contribute an add-on, so only they get the count-up animation.
			StartCoroutine (addBonusNum (delay));
		} else {
			StartCoroutine (showZero (delay));
		}

		loginButton.SetActive(!SESSION.NetworkService.IsUserLoggedIn());
		installButton.SetActive(SESSION.NetworkService.IsUserLoggedIn());

		appPic.sprite = Resources.Load<Sprite> (App.param.cashOutConfig [app.appId].logoPath);
	}

	public void LoginButtonPressed() {
		if (CommunicationManager.IsConnected())
		{

			SESSION.NetworkService.Login ();
			// Polls once a second with no timeout, so the dialog refresh waits for as long as
			// login takes.
			StartCoroutine ("waitForLogin");
		} else {
			DialogSupervisor.THIS.HideAllActiveDialogs ();
			DialogSupervisor.THIS.ShowDialog ("NoConnection", null);
		}
	}

	IEnumerator waitForLogin() {
		while (!SESSION.NetworkService.IsUserLoggedIn ()) {
			yield return new WaitForSeconds (1f);
		}

		DialogSupervisor.THIS.HideAllActiveDialogs ();
		DialogSupervisor.THIS.ShowDialog ("DailyBonus", null);
	}

	public void ButtonPressed() {

		// CashOutDialog.ShowDialog reads this stored id to preselect the app, so it must be set
		// before the dialog is shown.
		SESSION.sm.SetCurrentCashOutAppId (this.appId);
		DialogSupervisor.THIS.HideAllActiveDialogs ();
		DialogSupervisor.THIS.ShowDialog ("CashOut", null);
	}
		

	IEnumerator addBonusNum(float delay) {
		yield return new WaitForSeconds (delay);
		int max = App.param.dailyBonusAddon;
		int current = 0;
		// Steps by 5 per physics tick, clamped to max; with max 12 the text reads 5, 10, 12. When
		// the bonus is not ready the loop is skipped and the value appears at once.
		while (isBonusReady && current < max) {
			current += 5;
			current = current > max ? max : current;
			num.text = current.ToString ("n0");
			yield return new WaitForFixedUpdate ();
		}
		// Sets the final figure whether or not the loop ran.
		num.text = max.ToString("n0");
		yield return null;
	}

	IEnumerator showZero(float delay) {
		yield return new WaitForSeconds (delay);
		num.text = "0";	
		installButton.SetActive (true);
		bgPassive.SetActive (true);
	}
}
