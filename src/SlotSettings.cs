using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game settings asset (GameLoader loads it as "GameSettings").
/// </summary>
public class SlotSettings : ScriptableObject
{
	public bool supportFB = true;
	public bool loginOnFBImplicitly = true;
	public string fbpermissions = "public_profile,user_friends";
	public string fbFreeCoinsBonusId = "1493250000000001";
	public int profilePictureSize = 100;
	public string fbgraphapi = "https://graph.facebook.com/";
	public string backboneURL = "http://localhost:8080/backbone";

	/// <summary>
	/// Feed and invite pictures by key; the key is reported with the share.
	/// </summary>
	public Dictionary<string,string> misteryGiftFeedPic = new Dictionary<string,string>() {
		{"gift1", "http://localhost:8080/feed/gift1.png"},
		{"gift2", "http://localhost:8080/feed/gift2.png"},
		{"gift3", "http://localhost:8080/feed/gift3.png"}
	};

	/// <summary>
	/// Partner games by app id.
	/// </summary>
	public Dictionary<string,CashOutAppMeta> cashOutConfig = new Dictionary<string,CashOutAppMeta>() {
		{"101", new CashOutAppMeta() { appId = "101", nameBundle = "app_ph_name", descBundle = "app_ph_desc", logoPath = "logos/app_ph", active = true,
			google_install_url = "https://play.google.com/store/apps/details?id=com.partner.puzzledhearts",
			amazon_install_url = "https://www.amazon.com/gp/mas/dl/android?p=com.partner.puzzledhearts",
			fb_install_url = "https://apps.facebook.com/puzzledhearts/"}},
		{"102", new CashOutAppMeta() { appId = "102", nameBundle = "app_pff_name", descBundle = "app_pff_desc", logoPath = "logos/app_pff", active = true,
			google_install_url = "https://play.google.com/store/apps/details?id=com.partner.puzzlesforfriends",
			fb_install_url = "https://apps.facebook.com/puzzlesforfriends/"}},
		{"103", new CashOutAppMeta() { appId = "103", nameBundle = "app_pd_name", descBundle = "app_pd_desc", logoPath = "logos/app_pd", active = true,
			google_install_url = "https://play.google.com/store/apps/details?id=com.partner.puzzledpets",
			amazon_install_url = "https://www.amazon.com/gp/mas/dl/android?p=com.partner.puzzledpets",
			fb_install_url = "https://apps.facebook.com/puzzledpets/"}},
		{"104", new CashOutAppMeta() { appId = "104", nameBundle = "app_cg_name", descBundle = "app_cg_desc", logoPath = "logos/app_cg", active = true,
			amazon_install_url = "https://www.amazon.com/gp/mas/dl/android?p=com.partner.charmedgems",
			fb_install_url = "https://apps.facebook.com/charmedgems/"}},
		{"105", new CashOutAppMeta() { appId = "105", nameBundle = "app_fs_name", descBundle = "app_fs_desc", logoPath = "logos/app_fs", active = true,
			google_install_url = "https://play.google.com/store/apps/details?id=com.partner.fruitysmash",
			fb_install_url = "https://apps.facebook.com/fruitysmash/"}},
		{"106", new CashOutAppMeta() { appId = "106", nameBundle = "app_aw_name", descBundle = "app_aw_desc", logoPath = "logos/app_aw", active = true,
			fb_install_url = "https://apps.facebook.com/arcticwind/"}}
	};

	/// <summary>
	/// Lobby slots by slot id; priced slots share their id with the PriceList bundle.
	/// </summary>
	public Dictionary<string,SlotSelectorMeta> slotConfig = new Dictionary<string,SlotSelectorMeta>() {
		{"heartSlot", new SlotSelectorMeta() { titleBundle = "heart_slot_title", unlockLevel = 0 }},
		{"goldenSlot", new SlotSelectorMeta() { titleBundle = "golden_slot_title", unlockLevel = 5 }},
		{"egyptSlot", new SlotSelectorMeta() { titleBundle = "egypt_slot_title", unlockLevel = 10 }}
	};

	/// <summary>
	/// Status tiers from the base tier up. A tier is reached by its gold, or its silver, or its
	/// xp; -1 means the tier can't be reached that way.
	/// </summary>
	public List<StatusInfoMeta> statusTable = new List<StatusInfoMeta>() {
		new StatusInfoMeta() { statusName = "Basic", gold = 0, silver = 0, xp = 0, mult = 1, multLabel = "Rewards x1" },
		new StatusInfoMeta() { statusName = "Bronze", gold = 1, silver = 3, xp = 4000, mult = 2, multLabel = "Rewards x2" },
		new StatusInfoMeta() { statusName = "Silver", gold = 3, silver = 10, xp = 9000, mult = 3, multLabel = "Rewards x3" },
		new StatusInfoMeta() { statusName = "Gold", gold = 10, silver = -1, xp = -1, mult = 5, multLabel = "Rewards x5" }
	};

	public int dailyBonus = 1000;
	public int dailyBonusAddon = 500; // per installed partner game
	public int dailyBonusIntervalDefault = 86400; // seconds
	public int timeCashoutPeriod = 86400; // seconds between automatic cash-out dialogs
	public int piggybankMinToBreak = 20000;
	public string mobileBundlePrefix = "com.casino.slots.";
	public string googlePlayURL = "https://play.google.com/store/apps/details?id=com.casino.slots";
	public string appVersion = "1.0";
	public bool ActionRequestEncrypted = true;
}
