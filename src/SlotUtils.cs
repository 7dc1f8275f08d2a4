using System;
using System.Collections.Generic;

/// <summary>
/// Rules shared by the lobby and the slots: status, levels, deals, tournament payouts and feeds.
/// </summary>
public static class SlotUtils
{
	/// <summary>
	/// The highest row of the status table the player reaches by gold, or silver, or xp; the first
	/// row when none is reached.
	/// </summary>
	public static StatusInfoMeta GetStatusInfoMeta()
	{
		int gold = SESSION.sm.GetGold();
		int silver = SESSION.sm.GetSilver();
		int exp = SESSION.sm.GetExp();
		StatusInfoMeta res = App.param.statusTable[0];
		foreach (StatusInfoMeta row in App.param.statusTable) {
			if ((row.gold > -1 && gold >= row.gold) || (row.silver > -1 && silver >= row.silver) || (row.xp > -1 && exp >= row.xp)) {
				res = row;
			}
		}
		return res;
	}

	/// <summary>
	/// One level per 1000 xp, starting at level 1.
	/// </summary>
	public static int ExpToLevel(int exp)
	{
		return 1 + exp / 1000;
	}

	/// <summary>
	/// The "deal" items of the price list take turns, one per hour, and each expires at the end of
	/// its hour. The discount is the item's own, or else what the deal saves against coinset1's
	/// coins per dollar. Null when there are no deals.
	/// </summary>
	public static DealMeta GetCurrentDeal()
	{
		List<PriceListItem> deals = PriceList.FindManyItemsByBundleType("deal");
		if (deals.Count == 0) return null;

		DateTime now = DateTime.Now;
		DateTime hour = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0);
		PriceListItem item = deals[(int)(hour.Ticks / TimeSpan.TicksPerHour % deals.Count)];

		int discount = item.discount;
		if (discount == 0) {
			PriceListItem basis = PriceList.FindOneItemByBundle("coinset1");
			double fullPrice = item.num * basis.price / basis.num;
			discount = (int)Math.Round(100 * (1 - item.price / fullPrice));
		}
		return new DealMeta() { bundleId = item.bundleId, expires = hour.AddHours(1), discount = discount };
	}

	/// <summary>
	/// The top tenth of the players, rounded up, win a prize.
	/// </summary>
	public static int TournamentPaidPlayers(int total)
	{
		return (total + 9) / 10;
	}

	/// <summary>
	/// The percent of the fund the place wins. Shares fall evenly from the first place to the last
	/// paid one and add up to 100; unpaid places get 0.
	/// </summary>
	public static float TournamentPayout(int total, int place)
	{
		int paid = TournamentPaidPlayers(total);
		if (place < 1 || place > paid) return 0;
		return 100f * (paid - place + 1) / (paid * (paid + 1) / 2);
	}

	/// <summary>
	/// True when the feed interval (minutes) has passed since the last feed; Int32.MaxValue means
	/// never.
	/// </summary>
	public static bool isFeedAvailable()
	{
		int interval = SESSION.sm.GetFeedInteval();
		if (interval == Int32.MaxValue) return false;
		return SESSION.sm.GetLastFeedSentDate().AddMinutes(interval) < DateTime.Now;
	}
}
