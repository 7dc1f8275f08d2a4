// One test per job of the game, each driven as the example drives the game.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using CSFramework;
using Facebook.Unity;
using Obtaren.Slot;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHost;

/// <summary>
/// Runs the game end to end through one GameHost per test. Each test edits the host's server data,
/// graph or options, calls Start, then drives the game with commands, time skips and waits, and
/// checks SESSION state, on-screen objects, the host log and the server's player records. Settings
/// the game reads while starting, such as config, Web, AppLink, graph and admins, are set before
/// Start. Until waits on asynchronous effects like syncs and purchases, while Skip and EngineLoop
/// steps let timed UI catch up. Expected amounts are counted from the 10000 chips a new player
/// starts with.
/// </summary>
public class JobTests
{
	[Fact]
	public void StartGame()
	{
		using var h = new GameHost();
		// Prefs go to a fresh temp file so the saved state survives the Restart below without
		// touching other runs; the file is deleted once the restart is done.
		h.Options.Prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
		// Config set here is what the game receives when it asks for config: 3600 comes back from
		// GetDailyBonusInterval and the log value becomes logSignificance.
		h.Server.Data["config"]["bonusInterval"] = 3600;
		h.Server.Data["config"]["log"] = 4;
		h.Start();
		// The temp id is "A" plus 15 digits, and it prefixes the encrypted askForConfig line in
		// the log.
		string tid = SESSION.sm.GetTempId();
		Assert.Matches("^A[0-9]{15}$", tid);
		// A new player starts with 10000 chips, full volume and a feed interval of 1; other tests
		// count from these values.
		Assert.Equal(10000, SESSION.sm.GetChips());
		Assert.Equal(1f, SESSION.sm.GetSoundVolume());
		Assert.Equal(1, SESSION.sm.GetFeedInteval());
		Assert.Contains(tid + " (encrypted): askForConfig", h.Log);
		Assert.Equal(4, SESSION.logSignificance);
		Assert.False(SESSION.isAdmin);
		Assert.True(SESSION.isNewPlayer && SESSION.isBonusReady);
		Assert.Equal(3600, SESSION.sm.GetDailyBonusInterval());
		// The last bonus date is set about one interval, 3600 s, in the past, which is why the
		// bonus is ready at once; the extra 10 s allows for start-up time.
		Assert.InRange((DateTime.Now - SESSION.sm.GetLastBonusDate()).TotalSeconds, 3600, 3610);

		// The server record is edited while the game runs. After Restart the local values must
		// come from it, since 777 chips, 4 gems and egyptSlot differ from anything the client
		// held.
		var p = h.Server.Players[tid];
		p.chips = 777;
		p.gems = 4;
		p.unlockedSlots = "egyptSlot";
		h.Restart();
		// Deleting prefs here is only cleanup; the checks after it read the session that the
		// restart already loaded.
		File.Delete(h.Options.Prefs);
		Assert.Equal(tid, SESSION.sm.GetTempId());
		Assert.False(SESSION.isNewPlayer);
		Assert.Equal(777, SESSION.sm.GetChips());
		Assert.Equal(4, SESSION.sm.GetGems());
		Assert.Equal(new[] { "egyptSlot" }, SESSION.sm.GetUnlockedSlotList());
	}

	[Fact]
	public void KeepServerSession()
	{
		using var h = new GameHost();
		// Both periods are 2, so the 5.1 skip below covers two of them.
		h.Server.Data["config"]["syncValuablesUpdateSecs"] = 2;
		h.Server.Data["config"]["idleUpdateSecs"] = 2;
		h.Start();
		var p = h.Server.Players[SESSION.sm.GetTempId()];
		h.Skip(5.1f);
		// Until waits for the first idle report; no valuables update is sent while nothing has
		// changed.
		h.Until(() => h.Count(": idle") == 1);
		Assert.Equal(0, h.Count("updatePlayerValuables"));

		// Once a slot starts, a further period plus 0.3 of engine time adds no idle report, so
		// playing stops idle reporting.
		SESSION.communicationManager.PlayerStartsSlot();
		h.Skip(2.1f);
		EngineLoop.Run(0.3f);
		Assert.Equal(1, h.Count(": idle"));

		SESSION.vi.UpdateGems(2);
		// This leaves +2 gems and -1200 chips pending. The wait ends when the server has them and
		// both pending counters are back to 0, giving 10000 - 1200 = 8800 server chips.
		SESSION.vi.UpdateChipsFromOutside(-1200);
		h.Skip(2.1f);
		h.Until(() => p.gems == 2 && SESSION.sm.GetGemsValuable() == 0 && SESSION.sm.GetChipsValuable() == 0);
		Assert.Equal(8800, p.chips);
		// Another period with nothing pending must not send a second UpdateBBWithValuables.
		h.Skip(2.1f);
		EngineLoop.Run(0.3f);
		Assert.Equal(1, h.Count("UpdateBBWithValuables"));

		// This config sets no log level, and only the level-2 line reaches the server log, so the
		// filter passes 2 and drops 4.
		SESSION.communicationManager.Logger("quiet line", 4);
		SESSION.communicationManager.Logger("loud line", 2);
		h.Until(() => h.Log.Contains("log log s=2: loud line"));
		Assert.DoesNotContain("quiet line", h.Log);

		// The extra gem is not waited for before quit. The server reaching 2 + 1 = 3 shows that
		// quitting sends pending valuables.
		SESSION.vi.UpdateGems(1);
		h.Cmd("quit");
		h.Until(() => p.gems == 3);
	}

	[Fact]
	public void FacebookLogin()
	{
		using var h = new GameHost();
		h.Start();
		string tid = SESSION.sm.GetTempId();
		// Gems earned as a temp player, before login.
		SESSION.vi.UpdateGems(5);
		h.Skip(2.1f);
		Assert.True(Shown("SocialConnector/fbLogin"));
		// Login presses the connector. The results come from the host's graph data: uid 1000 named
		// Ann, player friends Bob and Cid, and Dan, Eve and Fay as invitable non-players.
		h.Login("press SocialConnector ButtonPressed");
		var fb = (FBService)SESSION.NetworkService;
		Assert.Equal("1000", SESSION.uid);
		Assert.Equal("1000", SESSION.sm.GetStoredUid());
		Assert.Equal("Ann", SESSION.first_name);
		// The publish flag is checked but the permission is not given.
		Assert.True(fb.IsPublishActionFlagChecked());
		Assert.False(fb.IsPublishPermissionGiven());
		Assert.Equal(new[] { "Bob", "Cid" }, SESSION.friendsData.Select(f => f.first_name));
		Assert.Equal(new[] { "Dan", "Eve", "Fay" }, SESSION.InvitableFriendsData.Where(f => !f.isPlayer).Select(f => f.first_name));
		// Of apps 101 to 103 only 101 and 103 are installed, giving the count of 2; 103 also maps
		// to its own user id there.
		Assert.True(fb.appInstalled("101") && fb.appInstalled("103") && !fb.appInstalled("102"));
		Assert.Equal("5103", fb.getAppUserId("103"));
		Assert.Equal(2, SESSION.sm.GetInstalledAppsNum());
		Assert.Equal(3, App.param.cashOutConfig["101"].backbone_meta.Count);
		Assert.Equal("10 diamonds", App.param.cashOutConfig["103"].backbone_meta[0].description);
		// One log line holding "replacePlayer, askForConfig" shows the temp player is replaced and
		// config requested together. The 5 gems move to player 1000, and the temp record is gone
		// from the server.
		Assert.Contains("replacePlayer, askForConfig", h.Log);
		Assert.Equal(5, h.Server.Players["1000"].gems);
		Assert.False(h.Server.Players.ContainsKey(tid));
		Assert.Equal(5, SESSION.sm.GetGems());
		// One more second turns the connector from login into invite.
		h.Skip(1.1f);
		Assert.True(Shown("SocialConnector/fbInvite"));
	}

	[Fact]
	public void InviteFriends()
	{
		using var h = new GameHost();
		h.Start();
		h.Login();
		// Skipping past the delay seen in FacebookLogin lets the connector show the invite button
		// before it is pressed.
		h.Skip(3.5f);
		h.Cmd("press SocialConnector ButtonPressed");
		h.Until(() => h.Log.Contains("[FB] AppInvite"));
		bool called = false;
		// The service is also called directly, and its callback sets the flag; the two AppInvite
		// lines are the press and this call.
		SESSION.NetworkService.InviteFriends(() => called = true);
		h.Until(() => called);
		Assert.Equal(2, h.Count("[FB] AppInvite"));
	}

	[Fact]
	public void FreeCoinsBonusToFriends()
	{
		using var h = new GameHost();
		h.Start();
		h.Login();
		h.Cmd("press GameLoader FBBonusRequest");
		// MinValue means no bonus has been sent to that uid yet.
		Assert.Equal(DateTime.MinValue, SESSION.sm.GetFreeCoinsBonusSendDateForUid("1001"));
		// The press sends to both friends, 1001 and 1002, and their send dates are checked against
		// UtcNow to within 10 seconds.
		h.Until(() => h.Log.Contains("log log s=3: Player sent free coins bonus to 2 friends"));
		foreach (var uid in new[] { "1001", "1002" })
			Assert.InRange((DateTime.UtcNow - SESSION.sm.GetFreeCoinsBonusSendDateForUid(uid)).TotalSeconds, 0, 10);
		h.Cmd("press GameLoader FBBonusRequestCustom");
		// The custom request has recorded the send date for its last recipient as soon as the
		// command returns, before its log line; it goes to three ids in one AppRequest.
		Assert.NotEqual(DateTime.MinValue, SESSION.sm.GetFreeCoinsBonusSendDateForUid("AVkQx3fay"));
		h.Until(() => h.Log.Contains("Player sent free coins bonus to 3 friends"));
		Assert.Contains("[FB] AppRequest to AVkQx1dan,AVkQx2eve,AVkQx3fay", h.Log);
	}

	[Fact]
	public void Shares()
	{
		using var h = new GameHost();
		h.Start();
		h.Login();
		var shares = h.Server.Players["1000"].shares;
		// A feed share is available at first; the level share uses it up, as checked at the end of
		// this block.
		Assert.True(SlotUtils.isFeedAvailable());
		// 2500 exp brings Ann to level 3, which the share description quotes.
		SESSION.vi.UpdateExp(2500);
		h.Cmd("press GameLoader FBShareLevelResults");
		h.Until(() => shares.Count == 1);
		// Each share the server stores is a JSON report whose id and coins must match the payload
		// packed into the link.
		var report = JsonNode.Parse(shares[0]);
		string link = FB.LastShareLink;
		Assert.StartsWith(App.text("share_dialog_results_link") + "&ts=" + report["id"] + "&data=", link);
		// The link ends with "&data=" plus an encrypted payload. The 6 skips that marker, and
		// DecryptResponse yields JSON whose shareDialogClicked object repeats the report's id and
		// coins.
		var click = JsonNode.Parse(SESSION.backboneService.DecryptResponse(link.Substring(link.IndexOf("&data=") + 6)))["shareDialogClicked"];
		Assert.Equal((string)report["id"], (string)click["id"]);
		Assert.Equal((string)report["coins"], (string)click["coins"]);
		Assert.Contains((string)report["coins"], new[] { "100", "150", "200" });
		// post_id begins with the player's uid 1000, and share_vary picks the picture from
		// misteryGiftFeedPic.
		Assert.StartsWith("1000_", (string)report["post_id"]);
		Assert.Equal(App.param.misteryGiftFeedPic[(string)report["share_vary"]], FB.LastSharePicture);
		Assert.Equal("Ann reached new level in Lucky Slots!", FB.LastShareTitle);
		Assert.Equal("Ann got to level 3 and shared bonus coins with you!", FB.LastShareDescription);
		Assert.False(SlotUtils.isFeedAvailable());

		// The big-win share still goes through although isFeedAvailable is already false, giving a
		// second stored report.
		h.Cmd("press GameLoader FBShareBigWin");
		h.Until(() => shares.Count == 2);
		Assert.StartsWith(App.text("share_dialog_bigwin_link"), FB.LastShareLink);
		Assert.Equal("Ann had a big win in Lucky Slots!", FB.LastShareTitle);
	}

	[Theory]
	[InlineData("bonus_request=1")]
	[InlineData("notif_t=2&ref=notif")]
	public void DeepLinkReadsRequests(string query)
	{
		using var h = new GameHost();
		// The graph is changed before Start: logged in, plus a third app request, 9003, carrying a
		// sent_bonus from Cid (1002).
		h.Graph(g =>
		{
			g["loggedIn"] = true;
			g["apprequests"].AsArray().Add(new JsonObject { ["id"] = "9003", ["data"] = "{\"type\":\"sent_bonus\",\"uid\":\"1002\",\"name\":\"Cid\"}" });
		});
		// Both query strings, a bonus-request flag and a notification reference, must lead to the
		// same request handling.
		h.Options.AppLink = "https://apps.facebook.com/slots/?" + query;
		// Set before Start. With a period this long, the granted amounts are still pending, not
		// synced, when read below.
		SESSION.valuableUpdatePeriod = 600;
		h.Start();
		h.Until(() => SESSION.requestsData.Count > 0);
		// Only request 9002 stays listed. 9001 and 9003 are deleted from the graph, even though
		// 9003 also holds a sent_bonus from 1002.
		var r = Assert.Single(SESSION.requestsData);
		Assert.Equal(("9002", "1002", "sent_bonus"), (r.reqid, r.uid, r.type));
		Assert.Contains("[FB] API DELETE /9001", h.Log);
		Assert.Contains("[FB] API DELETE /9003", h.Log);
		Assert.Equal("", SESSION.sm.GetBonusId());
		// Pending chips are 1000 + 500 * 2 = 2000 with 1 pending gem, and no bonus id is stored.
		Assert.Equal(1000 + 500 * 2, SESSION.sm.GetChipsValuable());
		Assert.Equal(1, SESSION.sm.GetGemsValuable());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void DailyBonus(bool web)
	{
		using var h = new GameHost();
		h.Options.Web = web;
		h.Start();
		// One gold gives Bronze status, whose x2 multiplier (see Status) doubles the bonus.
		SESSION.vi.UpdateGold(1);
		h.Skip(1);
		var shild = Get<DailyBonusShild>("DailyBonusShild");
		Assert.True(shild.isActive);
		// Exactly one of the three star graphics shows.
		Assert.Single(new[] { "stars1", "stars2", "stars3" }, s => Shown("DailyBonusShild/" + s));
		h.Cmd("press DailyBonusShild ButtonPressed");
		Assert.True(Shown("DailyBonus/bottomPanelActive"));
		Assert.Equal(6, Obj("DailyBonus/verticalPanel").transform.childCount);
		h.Skip(3);
		// The 1,000 subtotal times the Bronze x2 gives the 2,000 total, plus 2 gems.
		Assert.Equal("1,000", Text("DailyBonus/subtotalBonus"));
		Assert.Equal("2,000", Text("DailyBonus/totalBonus"));
		Assert.Equal("2", Text("DailyBonus/GemNum"));
		Assert.Equal("Total Bronze Rewards:", Text("DailyBonus/totalRewardLabel"));
		Assert.True(Shown("DailyBonus/bottomPanelActive/accessButton"));

		// Accepting under en-US and checking under de-DE means the last bonus date is written
		// under one culture and read back under another; the culture goes back to invariant
		// afterwards.
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		h.Cmd("press DailyBonus AcceptBonus");
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Assert.False(Shown("DailyBonus"));
		// On web the server pays the bonus. Local chips stay at 10000, BonusSent shows, the stored
		// bonus id comes to equal SESSION.bonusCode, and the server records lastBonus.
		if (web)
		{
			Assert.True(Shown("BonusSent"));
			h.Until(() => SESSION.sm.GetBonusId() == SESSION.bonusCode);
			Assert.NotEqual(DateTime.MinValue, h.Server.Players[SESSION.sm.GetTempId()].lastBonus);
			Assert.Equal(10000, SESSION.sm.GetChips());
		}
		else
		{
			// Off web the bonus is credited locally: 10000 + 2000 = 12000 chips and 2 gems.
			Assert.Equal(12000, SESSION.sm.GetChips());
			Assert.Equal(2, SESSION.sm.GetGems());
		}
		Assert.InRange((DateTime.Now - SESSION.sm.GetLastBonusDate()).TotalSeconds, 0, 5);
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Once claimed, the shield goes inactive, and reopening shows the passive panel with a
		// close button.
		h.Skip(1.5f);
		Assert.False(shild.isActive);
		h.Cmd("press DailyBonusShild ButtonPressed");
		Assert.True(Shown("DailyBonus/bottomPanelPassive"));
		Assert.True(Shown("DailyBonus/bottomCloseButton"));
		h.Skip(3);
		// The countdown starts at 23:59 just after claiming, so the next bonus is about a day
		// away; the total still reads 2,000, with no accept button.
		Assert.StartsWith("23:59:", Text("DailyBonus/counterDown"));
		Assert.Equal("2,000", Text("DailyBonus/totalBonus"));
		Assert.False(Shown("DailyBonus/bottomPanelActive/accessButton"));
	}

	[Fact]
	public void CashOut()
	{
		using var h = new GameHost();
		h.Start();
		h.Cmd("press CashOutShild ButtonPressed");
		// Without Facebook the dialog shows noFbPanel, with 6 app shields.
		Assert.True(Shown("CashOut/welcomePanel/noFbPanel"));
		Assert.Equal(6, Obj("CashOut/leftPanel").GetComponentsInChildren<AppShield>().Length);
		h.Cmd("press CashOut HideDialog");

		// A last cash-out two days back and 30000 chips are set before login; the dialog then
		// opens by itself within the 3 given to Until.
		SESSION.sm.SetLastCashoutDate(DateTime.Now.AddDays(-2));
		SESSION.sm.SetChips(30000);
		h.Login();
		h.Until(() => Shown("CashOut"), 3);
		Assert.True(Shown("CashOut/welcomePanel/okFbPanel"));
		Assert.Equal("30,000", Text("CashOut/balance"));

		// App 101 is installed in the graph data, so selecting it shows the installer panel, whose
		// items match its three backbone_meta entries.
		h.Cmd("press CashOut SelectApp 101");
		Assert.True(Shown("CashOut/installerPanel"));
		var boxes = Obj("CashOut/itemList").GetComponentsInChildren<CashOutBoxManager>();
		Assert.Equal(new[] { "100 poker chips", "500 poker chips", "Lucky table pass" }, boxes.Select(b => b.desc.text));
		// Buying the first item shows progress, then a done state, and takes 30000 - 25000 = 5000
		// chips, which the balance label also shows.
		boxes[0].buttonPressed();
		Assert.True(boxes[0].progress.activeSelf);
		h.Until(() => boxes[0].resultDone.activeSelf);
		Assert.Equal(25000, SESSION.sm.GetChips());
		Assert.Equal("25,000", Text("CashOut/balance"));

		// App 102 is not installed, so the non-installer panel shows its description and, here,
		// only an Android button.
		h.Cmd("press CashOut SelectApp 102");
		Assert.True(Shown("CashOut/noninstallerPanel"));
		Assert.Equal(App.text("app_pff_desc"), Text("CashOut/noninstallerPanel/desc"));
		Assert.True(Shown("CashOut/androidButton") && !Shown("CashOut/amazonButton"));
		// Install opens the app's Facebook page, then the Android button opens its Play store
		// page, in that order.
		h.Cmd("press noninstallerPanel InstallButtonPressed");
		h.Cmd("press noninstallerPanel mobileButtonPressed android");
		Assert.Equal(new[] { "OpenURL https://apps.facebook.com/puzzlesforfriends/", "OpenURL https://play.google.com/store/apps/details?id=com.partner.puzzlesforfriends" },
			Application.Calls.Where(c => c.StartsWith("OpenURL")));
	}

	[Fact]
	public void PiggyBank()
	{
		using var h = new GameHost();
		h.Start();
		// 4000 coins is below the 20,000 needed to break the bank, so only the close button is
		// offered.
		SESSION.vi.UpdatePiggyBank(4000);
		h.Cmd("press DialogCanvas ShowDialog PiggyBank");
		Assert.Equal("You need to have at least 20,000 coins to break your Piggy Bank.", Text("PiggyBank/description"));
		Assert.True(Shown("PiggyBank/closeButton") && !Shown("PiggyBank/breakButton"));

		// Amounts add up: 4000 + 21000 = 25000 coins, which allows breaking the bank for the
		// listed price.
		SESSION.vi.UpdatePiggyBank(21000);
		h.Cmd("press DialogCanvas ShowDialog PiggyBank");
		Assert.Equal("You have 25,000 coins in your Piggy Bank. You can add these coins to your balance  for just $1.99.", Text("PiggyBank/description"));
		Assert.True(Shown("PiggyBank/breakButton") && !Shown("PiggyBank/closeButton"));
		// Without approval the purchase fails: the error shows and the bank keeps its 25000.
		h.Cmd("press PiggyBank breakButtonClicked");
		h.Until(() => Text("PiggyBank/error") != "");
		Assert.Equal("Purchase failed, you haven't been charged for this transaction", Text("PiggyBank/error"));
		Assert.Equal(25000, SESSION.sm.GetPiggyBank());

		// With the next purchase approved, the error clears at once and the bank empties into
		// chips: 10000 + 25000 = 35000.
		Unibiller.ApproveNextPurchaseForTest();
		h.Cmd("press PiggyBank breakButtonClicked");
		Assert.Equal("", Text("PiggyBank/error"));
		h.Until(() => !Shown("PiggyBank"));
		Assert.Contains("[Unibill] initiatePurchase com.casino.slots.piggy: paid", h.Log);
		Assert.Equal(35000, SESSION.sm.GetChips());
		Assert.Equal(0, SESSION.sm.GetPiggyBank());
	}

	[Fact]
	public void SlotsInLobby()
	{
		using var h = new GameHost();
		h.Start();
		// heartSlot is open from the start; goldenSlot is locked behind level 5 or a purchase.
		Assert.True(Shown("heartSlot/playButton") && !Shown("heartSlot/unlockButton"));
		Assert.True(Shown("goldenSlot/unlockButton") && !Shown("goldenSlot/playButton"));
		h.Cmd("press goldenSlot ButtonClicked");
		Assert.True(Shown("LevelLocked"));
		Assert.Equal("To unlock \"Golden Slots\", reach level 5,", Text("LevelLocked/text1"));
		Assert.Equal("or you can unlock it now for just $4.99!", Text("LevelLocked/text2"));
		// The approved purchase unlocks goldenSlot, recording it in the unlocked list and in the
		// JSON from packBalanceData.
		Unibiller.ApproveNextPurchaseForTest();
		h.Cmd("press LevelLocked unlockButtonClicked");
		h.Until(() => !Shown("LevelLocked"));
		Assert.Equal(new[] { "goldenSlot" }, SESSION.sm.GetUnlockedSlotList());
		Assert.Contains("\"unlockedSlots\":\"goldenSlot\"", SESSION.vi.packBalanceData());
		// The lobby buttons update after a short skip; egyptSlot stays locked.
		h.Skip(0.5f);
		Assert.True(Shown("goldenSlot/playButton") && !Shown("goldenSlot/unlockButton"));
		Assert.True(Shown("egyptSlot/unlockButton"));

		// Loading the slot replaces the lobby: LobbyCanvas is gone, while the DialogSupervisor and
		// GameLoader instances remain.
		var elos = h.Slot("goldenSlot");
		Assert.Equal("goldenSlot(Clone)", elos.name);
		Assert.Null(EngineLoop.AllGameObjects().FirstOrDefault(g => g.name == "LobbyCanvas"));
		Assert.True(DialogSupervisor.THIS != null && GameLoader.THIS != null);
	}

	[Fact]
	public void Deals()
	{
		using var h = new GameHost();
		h.Start();
		// The panel's labels come from the current deal and its price-list item, so the expected
		// texts are built from those same objects.
		var deal = SlotUtils.GetCurrentDeal();
		var item = PriceList.FindOneItemByBundle(deal.bundleId);
		Assert.True(Shown("DealPanel/dealPanel") && !Shown("DealPanel/noDealPanel"));
		Assert.Equal(item.num.ToString("n0"), Text("DealPanel/coins"));
		Assert.Equal("$" + item.price.ToString("n2"), Text("DealPanel/price"));
		Assert.Equal("+ " + item.addonNum + " Bonus XP", Text("DealPanel/xp"));
		Assert.Equal("-" + deal.discount + "%", Text("DealPanel/discount"));
		// The counter shows the minutes and seconds left, and must match the time to deal.expires
		// within -1 to 2 seconds.
		var shown = TimeSpan.ParseExact(Text("DealPanel/counter"), @"mm\:ss", null);
		Assert.InRange((deal.expires - DateTime.Now - shown).TotalSeconds, -1, 2);

		// The approved deal buys the item by its payId, adding num chips to the starting 10000 and
		// addonNum exp, which also stays pending as a valuable.
		Unibiller.ApproveNextPurchaseForTest();
		h.Cmd("press DealPanel dealPressed");
		Assert.Contains("initiatePurchase com.casino.slots." + item.payId, h.Log);
		h.Until(() => SESSION.sm.GetChips() == 10000 + item.num);
		Assert.Equal(item.addonNum, SESSION.sm.GetExp());
		Assert.Equal(item.addonNum, SESSION.sm.GetExpValuable());
	}

	[Theory]
	[InlineData("PayCoins", 20000, 3000)]
	[InlineData("PayPiggy", 13000, 0)]
	public void BuyCoinsOrPiggy(string pay, int chips, int piggy)
	{
		using var h = new GameHost();
		h.Start();
		// 3000 coins start in the piggy bank.
		SESSION.vi.UpdatePiggyBank(3000);
		h.Cmd("press GameLoader " + pay);
		// The first attempt is not approved, so chips stay at 10000.
		h.Until(() => h.Log.Contains("Purchase failed: "));
		Assert.Equal(10000, SESSION.sm.GetChips());
		Unibiller.ApproveNextPurchaseForTest();
		h.Cmd("press GameLoader " + pay);
		// PayCoins ends at 20000 chips and leaves the bank at 3000; PayPiggy ends at 10000 + 3000
		// = 13000 and empties the bank.
		h.Until(() => SESSION.sm.GetChips() != 10000);
		Assert.Equal(chips, SESSION.sm.GetChips());
		Assert.Equal(piggy, SESSION.sm.GetPiggyBank());
	}

	[Fact]
	public void Settings()
	{
		using var h = new GameHost();
		h.Start();
		h.Cmd("press ToolShild ButtonClicked");
		// The selector list and the feed-interval section start hidden; the section appears only
		// after login, as checked at the end.
		Assert.True(Shown("Settings") && !Shown("Settings/selectorList") && !Shown("Settings/feedIntervalSection"));
		Assert.Equal(1f, Get<Slider>("Settings/slider").value);
		Assert.Equal("1 minute", Text("Settings/feedInterfal"));
		// At 0.05 the sound counts as off, though the 0.05 volume is kept; at 0.3 it is on again.
		h.Cmd("set slider value 0.05");
		h.Cmd("press Settings OnSliderChanges");
		Assert.False(SESSION.sm.IsSoundOn());
		Assert.Equal(0.05f, SESSION.sm.GetSoundVolume());
		h.Cmd("set slider value 0.3");
		h.Cmd("press Settings OnSliderChanges");
		Assert.True(SESSION.sm.IsSoundOn());
		h.Cmd("press Settings SelectorPressed");
		Assert.True(Shown("Settings/selectorList"));
		// Picking 5 shows "5 minutes" and closes the list; 5000 is stored as int.MaxValue and
		// shown as "Never".
		h.Cmd("press Settings IntervalSelected 5");
		Assert.Equal("5 minutes", Text("Settings/feedInterfal"));
		Assert.False(Shown("Settings/selectorList"));
		h.Cmd("press Settings IntervalSelected 5000");
		Assert.Equal(int.MaxValue, SESSION.sm.GetFeedInteval());
		Assert.Equal("Never", Text("Settings/feedInterfal"));
		// After login the slider still holds the 0.3 set before.
		h.Login();
		h.Cmd("press ToolShild ButtonClicked");
		Assert.Equal(0.3f, Get<Slider>("Settings/slider").value);
		Assert.True(Shown("Settings/feedIntervalSection"));
	}

	[Fact]
	public void Status()
	{
		using var h = new GameHost();
		h.Start();
		h.Skip(0.5f);
		// With no gold or silver the status is Basic.
		Assert.Equal("Basic", Text("StatusPanelManager/statusName"));
		// 1 gold and 1200 silver give Silver status and a x3 rewards multiplier.
		SESSION.vi.UpdateGold(1);
		SESSION.vi.UpdateSilver(1200);
		h.Skip(0.5f);
		Assert.Equal(("1", "1,200", "Silver"), (Text("StatusPanelManager/goldNum"), Text("StatusPanelManager/silverNum"), Text("StatusPanelManager/statusName")));
		h.Cmd("press StatusPanelManager ButtonPressed");
		var info = Get<StatusInfoDialog>("StatusInfo");
		Assert.Equal(("Silver", "1", "1,200", "Rewards x3"), (info.statusName.text, info.gNum.text, info.sNum.text, info.multTitle.text));
		// There are three tiers. Bronze needs 1 gold, or 3 silver, or level 5, and gives x2; Gold
		// shows no silver or XP alternative.
		var tiers = Obj("StatusInfo/shildRoot").GetComponentsInChildren<StatusInfoShild>();
		Assert.Equal(new[] { "Bronze", "Silver", "Gold" }, tiers.Select(t => t.statusName.text));
		Assert.Equal(("1", "3", "Level 5", "x2"), (tiers[0].goldNum.text, tiers[0].silverNum.text, tiers[0].xpNum.text, tiers[0].multNum.text));
		Assert.True(tiers[0].orSilver.gameObject.activeSelf && tiers[0].orXP.gameObject.activeSelf);
		Assert.False(tiers[2].silverNum.gameObject.activeSelf || tiers[2].orSilver.gameObject.activeSelf || tiers[2].xpNum.gameObject.activeSelf);
		// Showing the dialog again must not add shields: there are still 3 after a step.
		h.Cmd("press DialogCanvas ShowDialog StatusInfo");
		EngineLoop.Step();
		Assert.Equal(3, Obj("StatusInfo/shildRoot").GetComponentsInChildren<StatusInfoShild>().Length);
	}

	[Fact]
	public void UserPicture()
	{
		using var h = new GameHost();
		h.Start();
		var pic = Get<RawImage>("UserPic/imgPic");
		h.Skip(0.5f);
		// No picture is loaded before login.
		Assert.Null(pic.texture);
		h.Login();
		// The texture is named after the graph picture URL for the uid. Setting SESSION.uid to
		// 1001 makes it load again, and two graph GETs in all show each uid was fetched once.
		h.Until(() => pic.texture?.name == App.param.fbgraphapi + "1000/picture?type=square");
		Assert.True(pic.gameObject.activeSelf);
		SESSION.uid = "1001";
		h.Until(() => pic.texture.name == App.param.fbgraphapi + "1001/picture?type=square");
		Assert.Equal(2, h.Count("GET /graph/"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void GooglePlayLink(bool web)
	{
		using var h = new GameHost();
		h.Options.Web = web;
		h.Start();
		// The shield shows only on web, where it opens the store page through ExternalEval
		// window.open.
		Assert.Equal(web, Shown("GooglePlayShild"));
		if (web)
		{
			h.Cmd("press GooglePlayShild gotoGooglePlay");
			Assert.Contains("ExternalEval window.open(\"https://play.google.com/store/apps/details?id=com.casino.slots\",'')", Application.Calls);
		}
	}

	[Theory]
	[InlineData(0, -1200, "Oops! Try your luck next time.")]
	[InlineData(1, 0, "You did not win, but you did not lose either.")]
	[InlineData(5, 4800, "Congratulations! You won 6,000 coins.")]
	public void CardGamble(int mult, int change, string message)
	{
		using var h = new GameHost();
		h.Start();
		var elos = h.Slot();
		// The round balance of 200 is set before the board opens; the board then offers a 1,200
		// bet for a 6,000 win, 5 times the bet.
		elos.slot.gameInfo.roundBalance = 200;
		var board = elos.GetComponentInChildren<CardGameBoard>(true);
		board.Activate();
		EngineLoop.Step();
		Assert.True(board.gameObject.activeSelf && elos.ui.autoPaused);
		Assert.Equal("Bet 1,200 for a chance to win 6,000 coins", board.betMessage.text);
		var cards = board.cardPlace.GetComponentsInChildren<Card>();
		// Five face-down cards carry multipliers 0, 1, 1, 1 and 5. A pick pays bet times mult
		// minus the bet: 0 gives -1200, 1 gives 0, and 5 gives 6000 - 1200 = 4800, on both the
		// session and slot balances.
		Assert.Equal(new[] { 0, 1, 1, 1, 5 }, cards.Select(c => c.meta.mult));
		Assert.DoesNotContain(cards, c => c.cardFront.activeSelf);
		cards.First(c => c.meta.mult == mult).CardClicked();
		Assert.Equal(10000 + change, SESSION.sm.GetChips());
		Assert.Equal(10000 + change, elos.slot.gameInfo.balance);
		Assert.Equal(message, board.resultMessage.text);
		Assert.True(board.resultPanel.activeSelf && board.continueButton.activeSelf);
		// After 1.25 all cards are turned, and the coin effect runs only for the 5 card.
		h.Skip(1.25f);
		Assert.All(cards, c => Assert.True(c.cardFront.activeSelf));
		Assert.Equal(mult == 5, elos.assets.effectWin.GetComponentsInChildren<RigidCoinManager>().Length > 0);
		// The round result must reach the server before closing; closing then unpauses auto and
		// hides the board.
		h.Until(() => h.Log.Contains("updatePlayerRoundResult"));
		board.CloseDialogAndContinue();
		h.Skip(1);
		Assert.False(board.gameObject.activeSelf || elos.ui.autoPaused);
	}

	[Fact]
	public void GemsRemoveLowestCard()
	{
		using var h = new GameHost();
		h.Start();
		var elos = h.Slot();
		var board = elos.GetComponentInChildren<CardGameBoard>(true);
		SESSION.vi.UpdateGems(1);
		board.Activate();
		EngineLoop.Step();
		Assert.Equal("You have 1 gem left.", board.haveGemsNumMessage.text);
		// With 1 gem, one removal takes away the 0 card and spends the gem.
		board.RemoveOneUnluckyCard();
		h.Skip(1);
		Assert.Equal(new[] { 1, 1, 1, 5 }, board.cardPlace.GetComponentsInChildren<Card>().Select(c => c.meta.mult));
		Assert.Equal(0, SESSION.sm.GetGems());
		// With no gems, a removal asks to buy gems3; unapproved, it leaves all four cards.
		board.RemoveOneUnluckyCard();
		h.Until(() => h.Log.Contains("initiatePurchase com.casino.slots.gems3: not paid"));
		EngineLoop.Step();
		Assert.Equal(4, board.cardPlace.GetComponentsInChildren<Card>().Length);
		// Approved, 3 gems are bought and one is spent: 0 + 3 - 1 = 2, and a 1 card goes.
		Unibiller.ApproveNextPurchaseForTest();
		board.RemoveOneUnluckyCard();
		h.Until(() => SESSION.sm.GetGems() == 2);
		h.Skip(1);
		Assert.Equal(new[] { 1, 1, 5 }, board.cardPlace.GetComponentsInChildren<Card>().Select(c => c.meta.mult));
		Assert.Equal("You have 2 gems left.", board.haveGemsNumMessage.text);
		Assert.True(board.gemUseButton.interactable);
		// Once two cards are left, the gem button is no longer interactable.
		board.RemoveOneUnluckyCard();
		h.Skip(1);
		Assert.Equal(new[] { 1, 5 }, board.cardPlace.GetComponentsInChildren<Card>().Select(c => c.meta.mult));
		Assert.False(board.gemUseButton.interactable);
	}

	[Fact]
	public void UnusedGems()
	{
		using var h = new GameHost();
		h.Start();
		var elos = h.Slot();
		var board = elos.GetComponentInChildren<CardGameBoard>(true);
		var gems = elos.GetComponentInChildren<UnusedGemsDialog>(true);
		// The 3 gems are held throughout and never spent.
		SESSION.vi.UpdateGems(3);
		board.Activate();
		EngineLoop.Step();
		// Closing after a card is picked shows no unused-gems dialog.
		board.cardPlace.GetComponentsInChildren<Card>().First(c => c.meta.mult == 5).CardClicked();
		board.CloseDialogAndContinue();
		h.Skip(1);
		Assert.False(gems.gameObject.activeSelf);
		// Closing a round without a pick shows it, pausing auto and giving the gem count.
		board.Activate();
		board.CloseDialogAndContinue();
		Assert.True(gems.gameObject.activeSelf && elos.ui.autoPaused);
		Assert.Equal("You have 3 gems left", gems.gemsLeft.text);
		// Ticking the checkbox stores the flag, and later rounds closed the same way no longer
		// show the dialog.
		gems.checkbox.isOn = true;
		gems.CheckBoxToggle();
		Assert.True(SESSION.sm.GetUnusedGemDialogFlag());
		gems.CloseDialogAndContinue();
		Assert.False(elos.ui.autoPaused);
		h.Skip(1);
		Assert.False(gems.gameObject.activeSelf);
		board.Activate();
		board.CloseDialogAndContinue();
		Assert.False(gems.gameObject.activeSelf);
	}

	[Fact]
	public void FreeSpinShareAndLackOfChips()
	{
		using var h = new GameHost();
		h.Start();
		var elos = h.Slot();
		var share = elos.GetComponentInChildren<FreeSpinShare>(true);
		share.Activate();
		// After 1.5 the balloon reads "Share time!".
		h.Skip(1.5f);
		Assert.Equal("Share time!", elos.GetComponentInChildren<ElosEffectBalloon>().text.text);
		// Auto is paused before sharing, so the share can be seen to unpause it when it closes.
		elos.ui.pauseAutoIfNeeds();
		share.Share();
		h.Until(() => !share.gameObject.activeSelf);
		Assert.False(elos.ui.autoPaused);
		Assert.StartsWith(App.text("share_dialog_freespin_link"), FB.LastShareLink);
		Assert.Contains("log log s=2: Player clicked freeSpin share button", h.Log);

		var lack = elos.GetComponentInChildren<LackOfChips>(true);
		lack.Activate();
		h.Skip(1);
		// Exchange opens BuyCoins, and the panel hides within a second.
		lack.Exchange();
		Assert.True(Shown("BuyCoins"));
		h.Skip(1);
		Assert.False(lack.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(50000, 0, 1, 50100, 1, 0, 0)]
	[InlineData(10000, 3, 2, 16700, 0, 1, 0)]
	[InlineData(100, 0, 8, 0, 0, 0, 100)]
	public void Tournament(int score, int extraBots, int place, int prize, int gold, int silver, int exp)
	{
		using var h = new GameHost();
		// A length of 4 keeps the clock within 0:00 to 0:04. Extra bots with score 1 raise the
		// total to 8 + extraBots players.
		h.Server.TournamentLength = 4;
		var bots = h.Server.Data["tournament"]["bots"].AsArray();
		for (int i = 0; i < extraBots; i++)
			bots.Add(new JsonObject { ["uid"] = "x" + i, ["fn"] = "X", ["score"] = 1, ["gold"] = 0, ["silver"] = 0 });
		h.Start();
		TournamentSupervisor tour = null;
		// joinCutOff and updatePeriod are set in the loaded callback, before the tournament panel
		// shows.
		h.Slot(loaded: () =>
		{
			tour = TournamentSupervisor.THIS;
			tour.joinCutOff = 2;
			tour.updatePeriod = 0.3;
		});
		h.Until(() => Shown("Tournament/inprogressPanel"), 8);
		h.Skip(0.5f);
		// The main list has 6 rows, the last one blank with score 0; the lead list has 5, topped
		// by Max with 12,000.
		var rows = tour.mainlistRoot.GetComponentsInChildren<TourShildManager>();
		Assert.Equal(6, rows.Length);
		Assert.Equal(("", "0"), (rows[5].nameLabel.text, rows[5].scoreLabel.text));
		Assert.Matches("^0:0[0-4]$", tour.clock.text);
		Assert.Equal("50,000", Text("Tournament/poolsizeIPLabel"));
		tour.buttonClicked("listToogle");
		Assert.True(Shown("Tournament/leadList") && !Shown("Tournament/mainList"));
		rows = tour.leadlistRoot.GetComponentsInChildren<TourShildManager>();
		Assert.Equal(5, rows.Length);
		Assert.Equal(("#1", "Max", "12,000"), (rows[0].placeLabel.text, rows[0].nameLabel.text, rows[0].scoreLabel.text));
		tour.buttonClicked("listToogle");
		Assert.True(Shown("Tournament/mainList"));

		// Reporting a score ends in the result panel. 50000 takes place 1 with 50100 coins and 1
		// gold; 10000 with three more bots takes place 2 with 16700 coins and 1 silver; 100 takes
		// place 8 with only 100 XP.
		SESSION.communicationManager.ReportRoundCompleted(score, 100, "round");
		h.Until(() => Shown("Tournament/resultPanel"), 10);
		Assert.Equal("Total Players: " + (8 + extraBots), Text("Tournament/winTotalPlayersLabel"));
		Assert.Equal("#" + place, Text("Tournament/winOwnPlace"));
		Assert.Equal(prize == 0 ? "100 XP" : prize + " Coins", Text("Tournament/winOwnPrice"));
		Assert.Equal((10000 + prize, gold, silver, exp), (SESSION.sm.GetChips(), SESSION.sm.GetGold(), SESSION.sm.GetSilver(), SESSION.sm.GetExp()));
		// A server history entry appears only with a prize. With none, 0.3 of engine time gives
		// any stray entry a chance before null is expected.
		var history = h.Server.Players[SESSION.sm.GetTempId()].history;
		if (prize > 0)
			h.Until(() => history.Count == 1);
		else
			EngineLoop.Run(0.3f);
		// ts varies, so the text from ,"ts" up to ,"place" is cut out:
		// {"tf":T,"ts":N,"place":1,"prize":50100} becomes {"tf":T,"place":1,"prize":50100}.
		Assert.Equal(prize > 0 ? "{\"tf\":\"" + SESSION.sm.GetTournamentTF() + "\",\"place\":" + place + ",\"prize\":" + prize + "}" : null,
			history.Select(x => x.Remove(x.IndexOf(",\"ts\""), x.IndexOf(",\"place\"") - x.IndexOf(",\"ts\""))).SingleOrDefault());

		// Asking for the next tournament leaves the result panel for a running or awaiting one.
		tour.buttonClicked("nextTournament");
		h.Until(() => Shown("Tournament/inprogressPanel") || Shown("Tournament/awaitingPanel"));
		Assert.False(Shown("Tournament/resultPanel"));
	}

	[Fact]
	public void CoinDrop()
	{
		using var h = new GameHost();
		h.Start();
		var fly = h.Slot().assets.effectWin;
		// The private pool list is read by reflection to count the coin objects made.
		var pool = (System.Collections.Generic.List<GameObject>)Field(fly, "pool");
		fly.DropCoins(5);
		// Ten steps of 0.02 give the coins 0.2 to appear: 5 drops make 5 coins and 5 pooled
		// objects.
		for (int i = 0; i < 10; i++)
			EngineLoop.Step(0.02f);
		Assert.Equal(5, fly.GetComponentsInChildren<RigidCoinManager>().Length);
		Assert.Equal(5, pool.Count);
		// After 2 the coins are gone. Dropping 3 reuses pooled objects, so the pool stays at 5.
		h.Skip(2);
		Assert.Empty(fly.GetComponentsInChildren<RigidCoinManager>());
		fly.DropCoins(3);
		for (int i = 0; i < 10; i++)
			EngineLoop.Step(0.02f);
		Assert.Equal(3, fly.GetComponentsInChildren<RigidCoinManager>().Length);
		Assert.Equal(5, pool.Count);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AdminFps(bool admin)
	{
		using var h = new GameHost();
		// The admin list is set on the server before Start and decides SESSION.isAdmin; admins get
		// one FPS label.
		if (admin)
			h.Server.Data["admins"] = new JsonArray("0");
		h.Start();
		EngineLoop.Step();
		Assert.Equal(admin, SESSION.isAdmin);
		Assert.Equal(admin ? 1 : 0, GUI.Labels.Count(l => l.EndsWith(" FPS")));
		h.Cmd("press GameLoader UpdateConfigParams");
		h.Until(() => h.Count(": askForConfig") == 2);
		// The first askForConfig is logged as "<tid> (encrypted): askForConfig", which this
		// pattern does not match. So only an admin's refresh is logged with the plain prefix.
		Assert.Equal(admin ? 1 : 0, h.Count(SESSION.sm.GetTempId() + ": askForConfig"));
	}

	[Fact]
	public void ScreenTextsConnection()
	{
		using var h = new GameHost();
		h.Start();
		var scaler = Get<CanvasScaler>("LobbyCanvas");
		Assert.Equal(1f, scaler.matchWidthOrHeight);
		// A square 900 by 900 screen flips matchWidthOrHeight from 1 to 0 after a step.
		Screen.width = 900;
		Screen.height = 900;
		EngineLoop.Step();
		Assert.Equal(0f, scaler.matchWidthOrHeight);
		Assert.Equal("Lucky Hearts", Text("heartSlot/title"));
		h.Skip(2.1f);
		Assert.True(Shown("SocialConnector/fbLogin"));
		// Going offline swaps fbLogin for the no-connection state; pressing the connector then
		// opens NoConnection.
		h.Cmd("offline");
		h.Skip(1.1f);
		Assert.True(Shown("SocialConnector/noconnetion") && !Shown("SocialConnector/fbLogin"));
		h.Cmd("press SocialConnector ButtonPressed");
		Assert.True(Shown("NoConnection"));
		Assert.Equal(("No Internet Connection", "Please, check your connection!"), (Text("NoConnection/title"), Text("NoConnection/text")));
	}

	[Fact]
	public void WebPageHooks()
	{
		using var h = new GameHost();
		h.Options.Web = true;
		h.Start();
		// Facebook and Kongregate hosts set the matching flag. An unknown host is logged and
		// leaves the flags set by the previous host.
		h.Cmd("press GameLoader getHost https://apps.facebook.com/slots/");
		Assert.True(SESSION.isFBCanvas && !SESSION.isKongregate);
		h.Cmd("press GameLoader getHost https://www.kongregate.com/games/slots");
		Assert.True(SESSION.isKongregate && !SESSION.isFBCanvas);
		h.Cmd("press GameLoader getHost https://example.org/");
		Assert.True(SESSION.isKongregate && !SESSION.isFBCanvas);
		Assert.Contains("Unathorized host", h.Log);
		// The protocol is taken from the scheme of the address given.
		h.Cmd("press GameLoader getProtocol https://apps.facebook.com");
		Assert.Equal("https://", SESSION.protocol);
		h.Cmd("press GameLoader getProtocol http://localhost:8000");
		Assert.Equal("http://", SESSION.protocol);

		// With admin forced on, getInitConfig clears it and applies log 5 and idle 7. Player data
		// and the logger then go out, including the visit line with 10000 chips.
		SESSION.isAdmin = true;
		h.Cmd("press GameLoader getInitConfig {\"askForConfig\":{\"log\":5,\"idleUpdateSecs\":7}}");
		Assert.False(SESSION.isAdmin);
		Assert.Equal((5, 7), (SESSION.logSignificance, SESSION.idleUpdatePeriod));
		h.Until(() => h.Log.Contains(": updatePlayerData, logger"));
		Assert.Contains("log log s=2: Player visited the slot. Chips:10000, GameNum:0, friends:0", h.Log);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PaymentProviders(bool web)
	{
		using var h = new GameHost();
		h.Options.Web = web;
		h.Start();
		if (web)
		{
			// On web the host is set to Facebook first, so the unlock goes through Canvas.Pay
			// rather than Unibill.
			h.Cmd("press GameLoader getHost apps.facebook.com");
			EngineLoop.Step();
		}
		h.Cmd("press egyptSlot ButtonClicked");
		h.Cmd("press LevelLocked unlockButtonClicked");
		// Unapproved, the purchase shows an error, unlocks nothing and leaves the dialog open.
		h.Until(() => Text("LevelLocked/error") != "");
		Assert.Equal("Purchase failed, you haven't been charged for this transaction", Text("LevelLocked/error"));
		Assert.Empty(SESSION.sm.GetUnlockedSlotList());
		Assert.True(Shown("LevelLocked"));
		if (web)
		{
			Assert.Contains("[FB] Canvas.Pay 806457889455139", h.Log);
			Assert.DoesNotContain("initiatePurchase", h.Log);
			return;
		}
		Assert.Contains("initiatePurchase com.casino.slots.egyptslot: not paid", h.Log);

		// Unibill is reset before a new ApplePayment is set up. The gemset2 bundle is bought as
		// gems10, and the callback gets code 0.
		Unibiller.Reset();
		var apple = new ApplePayment();
		apple.init();
		PaymentData paid = null;
		Unibiller.ApproveNextPurchaseForTest();
		apple.pay(PriceList.FindOneItemByBundle("gemset2"), d => paid = d);
		h.Until(() => paid != null);
		Assert.Equal(0, paid.code);
		Assert.Contains("initiatePurchase com.casino.slots.gems10: paid", h.Log);
	}

	[Fact]
	public void GameUtilsConversions()
	{
		// No host is started here, only the static reset.
		GameHost.Reset();
		// 125.7 s is 2 min 5 s, with the fraction dropped; 3600 stays as 60 minutes, not an hour.
		Assert.Equal("2:05", GameUtils.getClockString(125.7));
		Assert.Equal("60:00", GameUtils.getClockString(3600));
		// The 1 day is dropped: 1 h 2 m 3 s gives "01:02:03".
		Assert.Equal("01:02:03", GameUtils.TimeSpanToCounterDown(new TimeSpan(1, 1, 2, 3)));
		// 1000 stays as is, 1500 becomes 1.5K and 1250000 becomes 1.2M.
		Assert.Equal(new[] { "1000", "1.5K", "1.2M" }, new[] { 1000f, 1500f, 1250000f }.Select(GameUtils.getFloatStringShort));
		// ToCoolNumber uses lower-case k, M for millions and m for thousandths: 0.005 gives 5.0m.
		Assert.Equal(new[] { "999", "12.3k", "1.5M", "5.0m", "0" }, new[] { 999d, 12345d, 1.5e6, 0.005, 0d }.Select(d => d.ToCoolNumber()));
		// Hex is RRGGBBAA; six digits give alpha 255, and "FFF" gives white.
		Assert.Equal("FF001080", GameUtils.ColorToHex(new Color32(255, 0, 16, 128)));
		Assert.Equal((Color)new Color32(255, 0, 16, 255), GameUtils.HexToColor("FF0010"));
		Assert.Equal((Color)new Color32(255, 0, 16, 128), GameUtils.HexToColor("FF001080"));
		Assert.Equal(Color.white, GameUtils.HexToColor("FFF"));
		// A key without "=" maps to itself, and "data=a=b" keeps only "a".
		var q = GameUtils.parseURLParams("bonus_request=1&flag&data=a=b");
		Assert.Equal(new[] { "bonus_request:1", "flag:flag", "data:a" }, q.Select(kv => kv.Key + ":" + kv.Value));
		// Seed 1 makes the 30000-character string repeatable, and characters from 32 up to below
		// 0x250 go beyond ASCII for the compress round trip.
		var rnd = new System.Random(1);
		var big = new string(Enumerable.Range(0, 30000).Select(_ => (char)rnd.Next(32, 0x250)).ToArray());
		Assert.Equal(big, GameUtils.DecompressString(GameUtils.CompressString(big)));
	}
}
