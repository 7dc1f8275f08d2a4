using UnityEngine;
using UnityEngine.UI;

public class CashOutNonInstaller : CashOutPanelBase {

	public Text desc;
	public GameObject onMObileText;
	public GameObject androidButton;
	public GameObject amazonButton;

	private CashOutAppMeta meta;

	protected override void Start () {
		base.Start ();
	}

	public override void Init(string appId) {
		meta = App.param.cashOutConfig [appId];
		desc.text = App.text (meta.descBundle);
		string androidUrl = meta.google_install_url;
		string amazonUrl = meta.amazon_install_url;

		if (string.IsNullOrEmpty (androidUrl) && string.IsNullOrEmpty (amazonUrl)) {
			onMObileText.SetActive (false);
			androidButton.SetActive (false);
			amazonButton.SetActive (false);
			
		} else {
			onMObileText.SetActive (true);
			androidButton.SetActive (!string.IsNullOrEmpty (androidUrl));
			amazonButton.SetActive (!string.IsNullOrEmpty (amazonUrl));
		}

		base.Init (appId);
	}


	public void InstallButtonPressed() {

		string url = meta.fb_install_url;

		#if UNITY_IOS
		Application.OpenURL (url);
		#else

		if (SESSION.isMobile) {
			Application.OpenURL (url);
		} else {
			Application.ExternalEval ("window.open(\""+jsEscape(url)+"\",'')");
		}

		#endif

	}

	public void mobileButtonPressed(string kind) {
		if (kind == "android") {
			#if UNITY_IOS
			Application.OpenURL (meta.google_install_url);
			#else

			if (SESSION.isMobile) {
				Application.OpenURL (meta.google_install_url);
			} else {
				Application.ExternalEval ("window.open(\""+jsEscape(meta.google_install_url)+"\",'')");
			}

			#endif
		} else if (kind == "amazon") {
			#if UNITY_IOS
			Application.OpenURL (meta.amazon_install_url);
			#else

			if (SESSION.isMobile) {
				Application.OpenURL (meta.amazon_install_url);
			} else {
				Application.ExternalEval ("window.open(\""+jsEscape(meta.amazon_install_url)+"\",'')");
			}
			#endif
		} else {
			Debug.LogError("Mobile button is not set correctly. Value=" + kind);
		}
	}

	private static string jsEscape(string value) {
		if (value == null)
			return string.Empty;
		return value.Replace ("\\", "\\\\").Replace ("\"", "\\\"").Replace ("\r", "\\r").Replace ("\n", "\\n");
	}

}
