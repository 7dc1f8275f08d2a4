using System.Collections.Generic;

/// <summary>
/// A partner game the player can cash out to, keyed by its app id.
/// </summary>
public class CashOutAppMeta
{
	public string appId;
	public string nameBundle;
	public string descBundle;
	public string logoPath;
	public bool active;
	public List<BackboneCashoutMeta> backbone_meta = new List<BackboneCashoutMeta>(); // items the backbone offers for this game
	public string google_install_url;
	public string amazon_install_url;
	public string fb_install_url;
}
