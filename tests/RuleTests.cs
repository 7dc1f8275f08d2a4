// The rules, branches and error paths the jobs rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;
using static GameHost;

public class RuleTests
{
	/// <summary>
	/// Resets the shared host state and installs a fresh SlotSettings as App.param, then hands back
	/// the session's storage manager. Tests that never start a GameHost can then read default
	/// values from a clean store.
	/// </summary>
	static StorageManager Fresh()
	{
		GameHost.Reset();
		App.param = ScriptableObject.CreateInstance<SlotSettings>();
		return SESSION.sm;
	}

	[Fact]
	public void AppText_FillsAndFallsBack()
	{
		Fresh();
		// An unknown key comes back unchanged. Each name/value pair replaces the matching "{name}"
		// marker, and a marker with no value, such as {winNum}, stays in the output.
		Assert.Equal("Lucky Hearts", App.text("heart_slot_title"));
		Assert.Equal("no_such_key", App.text("no_such_key"));
		Assert.Equal("Bet 5 for a chance to win {winNum} coins", App.text("card_game_bet_message", "betNum", "5"));
		// Substitution can be chained. The first call fills slot_name, and passing that result
		// back in as the key fills num, because an unknown key falls through to itself and is
		// still scanned for markers.
		string once = App.text("dialog_unlock_text1", "slot_name", "Golden Slots");
		Assert.Equal("To unlock \"Golden Slots\", reach level 7,", App.text(once, "num", "7"));
		var values = new Dictionary<string, string> { { "name", "Ann" }, { "place", "3" } };
		Assert.Equal("Ann finished #3 and shared bonus coins with you!", App.text("share_dialog_tournament_description", values));
	}

	/// <summary>
	/// The tier is the highest one reached by any of gold, silver or xp. In the row (2, 0, 4000), 2
	/// gold already gives Bronze. In the row (9, 500, 99999), 500 silver gives Silver, but 9 gold
	/// stays under the 10 that the Gold row needs.
	/// </summary>
	[Theory]
	[InlineData(0, 0, 0, "Basic")]
	[InlineData(1, 0, 0, "Bronze")]
	[InlineData(0, 10, 0, "Silver")]
	[InlineData(2, 0, 4000, "Bronze")]
	[InlineData(9, 500, 99999, "Silver")]
	[InlineData(10, 0, 0, "Gold")]
	public void Status_HighestTierReachedByGoldSilverOrXp(int gold, int silver, int xp, string status)
	{
		var sm = Fresh();
		sm.SetGold(gold);
		sm.SetSilver(silver);
		sm.SetExp(xp);
		Assert.Equal(status, SlotUtils.GetStatusInfoMeta().statusName);
	}

	[Fact]
	public void LevelsAndTournamentPayouts()
	{
		// Xp 0 and 999 both give level 1, 1000 gives level 2 and 9000 gives level 10. Paid places
		// fit ceil(total / 10): 10 players pay 1 place, 11 pay 2, 100 pay 10, and 0 players pay
		// none.
		Assert.Equal(new[] { 1, 1, 2, 10 }, new[] { 0, 999, 1000, 9000 }.Select(SlotUtils.ExpToLevel));
		Assert.Equal(new[] { 0, 1, 1, 2, 10 }, new[] { 0, 1, 10, 11, 100 }.Select(SlotUtils.TournamentPaidPlayers));
		// For every field size, the paid shares are percentages that add up to 100 (to three
		// decimals) and never rise as the place gets worse. Place 0 and the first unpaid place
		// both pay 0.
		foreach (int total in new[] { 1, 7, 11, 25, 100 })
		{
			int paid = SlotUtils.TournamentPaidPlayers(total);
			var shares = Enumerable.Range(1, paid).Select(p => (double)SlotUtils.TournamentPayout(total, p)).ToList();
			Assert.Equal(100, shares.Sum(), 3);
			Assert.Equal(shares.OrderByDescending(x => x), shares);
			Assert.Equal(0f, SlotUtils.TournamentPayout(total, paid + 1));
			Assert.Equal(0f, SlotUtils.TournamentPayout(total, 0));
		}
	}

	[Fact]
	public void Deals_CurrentDealOrBuyCoins()
	{
		// The host is disposed at the end of the test. The chosen deal's discount must match its
		// bundle (50, 50 or 40), and the deal expires at the start of the next hour.
		using var h = new GameHost();
		var deal = SlotUtils.GetCurrentDeal();
		var expected = new Dictionary<string, int> { { "deal1", 50 }, { "deal2", 50 }, { "deal3", 40 } };
		Assert.Equal(expected[deal.bundleId], deal.discount);
		Assert.Equal(DateTime.Today.AddHours(DateTime.Now.Hour + 1), deal.expires);
		// Editing the price-list item changes the next GetCurrentDeal result, so the discount is
		// read from the list each time it is called.
		PriceList.FindOneItemByBundle(deal.bundleId).discount = 15;
		Assert.Equal(15, SlotUtils.GetCurrentDeal().discount);

		// With every deal bundle removed, GetCurrentDeal returns null. The panel then shows
		// noDealPanel, and pressing the deal button opens BuyCoins instead of starting a purchase.
		PriceList.items.RemoveAll(i => i.bundleType == "deal");
		Assert.Null(SlotUtils.GetCurrentDeal());
		h.Start();
		Assert.True(Shown("DealPanel/noDealPanel") && !Shown("DealPanel/dealPanel"));
		h.Cmd("press DealPanel dealPressed");
		Assert.True(Shown("BuyCoins"));
		Assert.DoesNotContain("initiatePurchase", h.Log);
	}

	[Fact]
	public void Valuables_PackOnlyChangesAndKeepThoseMadeMeanwhile()
	{
		using var h = new GameHost();
		SESSION.valuableUpdatePeriod = 600;
		h.Start();
		var vi = SESSION.vi;
		// packBalanceData lists only pending changes and is "{}" when there are none. Gold +1 then
		// -1 nets to zero and is left out. The store already holds 10000 - 1200 = 8800 chips.
		Assert.Equal("{}", vi.packBalanceData());
		vi.UpdateChipsFromOutside(-1200);
		vi.UpdateGems(2);
		vi.UpdateExp(100);
		vi.UpdateGold(1);
		vi.UpdateGold(-1);
		Assert.Equal("{\"chips\":-1200,\"gems\":2,\"exp\":100}", vi.packBalanceData());
		Assert.Equal((8800, 2, 100, 0), (SESSION.sm.GetChips(), SESSION.sm.GetGems(), SESSION.sm.GetExp(), SESSION.sm.GetGold()));
		SESSION.sm.AddUnlockedSlot("goldenSlot");
		// updateUnlockedSlot adds the stored slot list to the pending block as one comma-joined
		// string.
		vi.updateUnlockedSlot();
		Assert.Equal("{\"chips\":-1200,\"gems\":2,\"exp\":100,\"unlockedSlots\":\"goldenSlot\"}", vi.packBalanceData());

		// The pending block is sent here. Changes made while the request is in flight stay pending
		// once the reply is applied. The server keeps only the sent values (8800, 2, 100,
		// goldenSlot), while the pending unlockedSlots string carries both slots.
		SESSION.communicationManager.UpdateBBWithValuables();
		vi.UpdateChipsFromOutside(50);
		vi.UpdatePiggyBank(7);
		vi.UpdateSilver(3);
		SESSION.sm.AddUnlockedSlot("egyptSlot");
		vi.updateUnlockedSlot();
		// The pending gems value returning to 0 marks the point at which the reply has been
		// handled.
		h.Until(() => SESSION.sm.GetGemsValuable() == 0);
		Assert.Equal("{\"chips\":50,\"piggyBank\":7,\"silver\":3,\"unlockedSlots\":\"goldenSlot,egyptSlot\"}", vi.packBalanceData());
		var p = h.Server.Players[SESSION.sm.GetTempId()];
		Assert.Equal((8800, 2, 100, "goldenSlot"), (p.chips, p.gems, p.exp, p.unlockedSlots));
	}

	/// <summary>
	/// A row with 30000 chips that succeeds leaves 25000, so that cash-out costs 5000, and 4999
	/// chips falls below it and shows noFund. The failing row keeps all chips. The admin rows list
	/// uid "1000", which is the account Login uses.
	/// </summary>
	[Theory]
	[InlineData(0, 30000, "resultDone", 25000, false)]
	[InlineData(0, 30000, "resultDone", 25000, true)]
	[InlineData(2, 30000, "resultFail", 30000, false)]
	[InlineData(0, 4999, "noFund", 4999, false)]
	public void CashOutBox_States(int item, int chips, string state, int left, bool admin)
	{
		using var h = new GameHost();
		if (admin)
			h.Server.Data["admins"] = new System.Text.Json.Nodes.JsonArray("1000");
		h.Start();
		h.Login();
		Assert.Equal(admin, SESSION.isAdmin);
		SESSION.sm.SetChips(chips);
		h.Cmd("press CashOutShild ButtonPressed");
		h.Cmd("press CashOut SelectApp 101");
		// Single throws unless exactly one of the five state objects is active, both before and
		// after the press.
		var box = Obj("CashOut/itemList").GetComponentsInChildren<CashOutBoxManager>()[item];
		var parts = new[] { box.button, box.progress, box.resultDone, box.resultFail, box.noFund };
		Assert.Equal("button", parts.Single(g => g.activeSelf).name);
		box.buttonPressed();
		h.Until(() => !box.progress.activeSelf);
		Assert.Equal(state, parts.Single(g => g.activeSelf).name);
		Assert.Equal(left, SESSION.sm.GetChips());
		// The balance label uses "n0" formatting, so 25000 appears with a thousands separator.
		Assert.Equal(left.ToString("n0"), Text("CashOut/balance"));
	}

	[Fact]
	public void Tournament_CutOffRejoinAndResultStatuses()
	{
		using var h = new GameHost();
		h.Start();
		TournamentSupervisor tour = null;
		h.Slot(loaded: () => tour = TournamentSupervisor.THIS);
		h.Until(() => Shown("Tournament/inprogressPanel"));
		h.Skip(0.5f);
		string tf = SESSION.sm.GetTournamentTF();
		Assert.NotEmpty(tf);
		// With a 5000 joinCutOff, asking for the next tournament briefly hides the in-progress
		// panel and then rejoins the same tournament, so the stored TF is unchanged.
		tour.joinCutOff = 5000;
		tour.buttonClicked("nextTournament");
		h.Skip(0.5f);
		Assert.False(Shown("Tournament/inprogressPanel"));
		h.Until(() => Shown("Tournament/inprogressPanel"));
		h.Skip(0.5f);
		Assert.Equal(tf, SESSION.sm.GetTournamentTF());

		// A TF of "1" makes the next press wait instead: the awaiting panel shows a clock of 29 or
		// 30 minutes, and the TF is kept.
		SESSION.sm.SetTournamentTF("1");
		tour.buttonClicked("nextTournament");
		h.Until(() => Shown("Tournament/awaitingPanel"));
		h.Skip(0.5f);
		Assert.Matches("^(29|30):[0-5][0-9]$", tour.waitClock.text);
		Assert.Equal("1", SESSION.sm.GetTournamentTF());

		// The reply count is taken before the request, so the wait looks for exactly one new
		// reply. Asking for result 12345 logs error code 1 and leaves the awaiting panel up.
		int replies = h.Count("Respond with :tournament\n");
		h.Cmd("press GameLoader RequestTournamentResult 12345");
		h.Until(() => h.Count("Respond with :tournament\n") == replies + 1);
		Assert.Contains("received error with code 1, tf was 1", h.Log);
		h.Skip(0.5f);
		Assert.True(Shown("Tournament/awaitingPanel"));

		SESSION.sm.SetTournamentTF(tf);
		h.Cmd("press GameLoader RequestTournamentResult " + tf);
		h.Until(() => h.Count(": tournamentResult") >= 3, 4);
		Assert.True(Shown("Tournament/awaitingPanel"));
	}

	/// <summary>
	/// The base bonus is 1000. Logging in adds 500 for each of rows 0 and 2, giving 2000. The total
	/// multiplies the subtotal by 1 at 0 gold and by 3 at 3 gold, so 2000 × 3 = 6000.
	/// </summary>
	[Theory]
	[InlineData(false, 0, "1,000", "1,000", "1")]
	[InlineData(true, 3, "2,000", "6,000", "3")]
	public void DailyBonus_BasePlusAddonPerLinkedGameTimesStatus(bool login, int gold, string subtotal, string total, string gems)
	{
		using var h = new GameHost();
		h.Start();
		if (login)
			h.Login();
		SESSION.sm.SetGold(gold);
		h.Cmd("press DailyBonusShild ButtonPressed");
		// 160 steps of 0.05 advance 8 seconds of engine time before the labels are read.
		for (int i = 0; i < 160; i++)
			EngineLoop.Step(0.05f);
		Assert.Equal((subtotal, total, gems), (Text("DailyBonus/subtotalBonus"), Text("DailyBonus/totalBonus"), Text("DailyBonus/GemNum")));
		var rows = Obj("DailyBonus/verticalPanel").GetComponentsInChildren<BonusAddonShield>();
		// Row 1 stays at 0 with its install button and passive background showing even after
		// login. Only its login button hides.
		Assert.Equal(login ? new[] { "500", "0", "500", "0", "0", "0" } : new[] { "0", "0", "0", "0", "0", "0" }, rows.Select(r => r.num.text));
		Assert.Equal(!login, rows[1].loginButton.activeSelf);
		Assert.True(rows[1].installButton.activeSelf && rows[1].bgPassive.activeSelf);
		Assert.Equal(!login, rows[0].bgPassive.activeSelf);
		h.Cmd("press DailyBonus AcceptBonus");
		// Accepting the bonus puts the full total into the pending chip value.
		Assert.Equal(int.Parse(total, System.Globalization.NumberStyles.AllowThousands), SESSION.sm.GetChipsValuable());
	}

	[Fact]
	public void DailyBonus_CountdownThenReopensReady()
	{
		using var h = new GameHost();
		h.Start();
		// A 2-second interval started now shows the passive panel with a countdown of at most two
		// seconds. The active panel returns within the wait limit of 8.
		SESSION.sm.SetDailyBonusInterval(2);
		SESSION.sm.SetLastBonusDate(DateTime.Now);
		h.Cmd("press DailyBonusShild ButtonPressed");
		Assert.True(Shown("DailyBonus/bottomPanelPassive") && !Shown("DailyBonus/bottomPanelActive"));
		Assert.Matches("^00:00:0[0-2]$", Text("DailyBonus/counterDown"));
		h.Until(() => Shown("DailyBonus/bottomPanelActive"), 8);
		Assert.False(Shown("DailyBonus/bottomPanelPassive"));
	}

	[Fact]
	public void Storage_DatesSlotListsAndReset()
	{
		var sm = Fresh();
		// Dates that were never stored read as DateTime.MinValue, and the life-lost date reads as
		// DateTime.MaxValue.
		Assert.Equal(DateTime.MinValue, sm.GetLastFeedSentDate());
		Assert.Equal(DateTime.MinValue, sm.GetLastCashoutDate());
		Assert.Equal(DateTime.MinValue, sm.GetFreeCoinsBonusSendDateForUid("1001"));
		Assert.Equal(DateTime.MaxValue, sm.GetLifeLostDate());
		var d = new DateTime(2024, 2, 29, 13, 45, 10);
		sm.SetLifeLostDate(d);
		Assert.Equal(d, sm.GetLifeLostDate());
		Assert.Equal("0", sm.GetStoredUid());
		Assert.Equal(86400, sm.GetDailyBonusInterval());
		Assert.True(sm.IsSoundOn());
		sm.SetSoundOn(false);
		Assert.False(sm.IsSoundOn());

		// A duplicate add is ignored. UpdateUnlockedSlot keeps the slots already stored and
		// appends new ones, so "egyptSlot,goldenSlot" merged into goldenSlot gives goldenSlot then
		// egyptSlot.
		sm.AddUnlockedSlot("goldenSlot");
		sm.AddUnlockedSlot("goldenSlot");
		Assert.Equal("goldenSlot", sm.GetUnlockedSlots());
		sm.UpdateUnlockedSlot("egyptSlot,goldenSlot");
		Assert.Equal(new[] { "goldenSlot", "egyptSlot" }, sm.GetUnlockedSlotList());

		sm.SetChips(5);
		sm.SetGems(3);
		sm.SetExp(40);
		sm.SetGold(2);
		sm.SetSilver(1);
		sm.SetPiggyBank(9);
		sm.SetChipsValuable(5);
		sm.SetPiggyValuable(9);
		sm.SetUnlockedChangedValuable(true);
		// The reset restores 10000 chips, zeroes every balance and pending value, empties the slot
		// list and clears the unlocked-changed flag.
		sm.resetPlayerData();
		Assert.Equal(10000, sm.GetChips());
		Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 0 }, new[] { sm.GetGems(), sm.GetExp(), sm.GetGold(), sm.GetSilver(), sm.GetPiggyBank(), sm.GetChipsValuable(), sm.GetPiggyValuable(), sm.GetGemsValuable() });
		Assert.Empty(sm.GetUnlockedSlotList());
		Assert.False(sm.GetUnlockedChangedValuable());
	}

	[Fact]
	public void DeepLink_ShareClickCreditedOnce()
	{
		using var h = new GameHost();
		string click = "{\"shareDialogClicked\":{\"id\":\"77\",\"coins\":\"150\"}}";
		// The click payload travels compressed and escaped inside the app link. Its 150 coins
		// raise 10000 chips to 10150.
		h.Options.AppLink = "https://apps.facebook.com/slots/?ref=share&data=" + Uri.EscapeDataString(GameUtils.CompressString(click));
		h.Start();
		h.Until(() => h.Log.Contains(": shareBonusCoinsClaimed"));
		Assert.Equal(10150, SESSION.sm.GetChips());
		// After unpausing, the link is reported a second time, but the bonus is claimed only once
		// and the chips stay at 10150.
		EngineLoop.Pause(false);
		h.Until(() => h.Count(": shareDialogClicked") == 2);
		EngineLoop.Run(0.3f);
		Assert.Equal(10150, SESSION.sm.GetChips());
		Assert.Equal(1, h.Count(": shareBonusCoinsClaimed"));
	}

	[Theory]
	[InlineData(true, 50000, 10)]
	[InlineData(false, 10000, 0)]
	public void Login_SwitchesFromAnotherAccount(bool known, int chips, int gems)
	{
		using var h = new GameHost();
		// The device first holds uid 1001 with 7777 chips and 3 gems. Logging in as 1000 uploads
		// those values to player 1001 on the server, then loads 1000's data. When 1000 is missing
		// on the server, the defaults apply: 10000 chips, no gems and no slots.
		if (!known)
			h.Server.Players.Remove("1000");
		h.Start();
		SESSION.sm.SetStoredUid("1001");
		SESSION.sm.SetChips(7777);
		SESSION.sm.SetGems(3);
		h.Cmd("press GameLoader FBLogin");
		h.Until(() => h.Log.Contains("Respond with :switchPlayers"));
		Assert.Contains("log log s=2: Player was switched with  id 1001", h.Log);
		Assert.Equal((7777, 3), (h.Server.Players["1001"].chips, h.Server.Players["1001"].gems));
		Assert.Equal((chips, gems), (SESSION.sm.GetChips(), SESSION.sm.GetGems()));
		Assert.Equal(known ? new[] { "goldenSlot" } : new string[0], SESSION.sm.GetUnlockedSlotList());
		Assert.Equal("1000", SESSION.sm.GetStoredUid());
	}

	[Fact]
	public void Offline_NoConnectionAndConfigWaits()
	{
		using var h = new GameHost();
		// While offline, no config request is sent, and the login button replaces DailyBonus with
		// NoConnection. A backbone request logs a connect error.
		h.Cmd("offline");
		h.Start(false);
		h.Skip(1);
		Assert.False(SESSION.isGameConfigReceived);
		Assert.Equal(0, h.Count("askForConfig"));
		h.Cmd("press DailyBonusShild ButtonPressed");
		Obj("DailyBonus/verticalPanel").GetComponentsInChildren<BonusAddonShield>()[0].LoginButtonPressed();
		Assert.True(Shown("NoConnection") && !Shown("DailyBonus"));
		Assert.False(FB.IsLoggedIn);
		SESSION.communicationManager.RequestTournamentList();
		h.Skip(0.5f);
		Assert.Contains("ERROR: Backbone request failed: Cannot connect to destination host", h.Log);
		// Going back online sends exactly one config request.
		h.Cmd("online");
		h.Until(() => SESSION.isGameConfigReceived);
		Assert.Equal(1, h.Count(": askForConfig"));
	}
}
