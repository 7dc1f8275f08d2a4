/*
 * Welcome panel showing either a login prompt or a logged-in view. Pressing login starts the login
 * and polls until app metadata is ready, then rebuilds the whole dialog for the stored app id.
 */
using UnityEngine;
using System.Collections;

public class CashOutWelcome : CashOutPanelBase {

	public CashOutDialog dialog;

	public GameObject noFbPanel;
	public GameObject okFbPanel;

	private string appId;

	protected override void Start () {
		base.Start ();

	}

	public override void Init(string appId) {
		base.Init (appId);
		this.appId = appId;
		noFbPanel.SetActive (!SESSION.NetworkService.IsUserLoggedIn());
		okFbPanel.SetActive (SESSION.NetworkService.IsUserLoggedIn ());
		// Cancels any pending login poll when the panel is reinitialised.
		StopAllCoroutines ();
	}

	public void fbLoginPressed() {
		SESSION.NetworkService.Login ();
		// Stops an earlier poll so repeated presses never run two rebuilds.
		StopAllCoroutines ();
		StartCoroutine ("watchFbLogin");
	}

	IEnumerator watchFbLogin(){
		while (!SESSION.NetworkService.IsAppMetaReady()) {
			yield return new WaitForSeconds(0.2f);
		}
		dialog.SetUpDialog (appId);
	}

}
