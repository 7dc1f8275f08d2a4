/*
 * Holds a fixed catalogue of purchasable bundles in a static list, filled once by the static
 * constructor, and offers lookups by bundle id, bundle type, pay id and power-up id. Each lookup
 * scans an array snapshot of the list with a LINQ filter. The single-item finders return the first
 * match in insertion order, or null when nothing matches. The many-item finders return a new list,
 * which is empty when nothing matches. The list is public and mutable, so entries added later are
 * found as well.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class PriceList
{
	
	/// <summary>
	/// Shared across the program; the order of entries decides which item a single-item finder
	/// returns when several entries share a key.
	/// </summary>
	public static List<PriceListItem> items;

	/// <summary>
	/// Runs once, before PriceList is first used. Each entry carries the id for each store. On
	/// mobile, payId becomes the product id once it is prefixed. fbGraphId is what Facebook payment
	/// passes to the Canvas pay call.
	/// </summary>
	static PriceList ()
	{
		items = new List<PriceListItem> ();	
		items.Add (new PriceListItem () { bundleId ="coinset1", bundleType = "coinset", payId = "coins10000", fbId = "coins10000.php", fbGraphId = "1059029064178364", powerUpId = "coins", price = 0.99, num = 10000 });
		items.Add (new PriceListItem () { bundleId ="coinset2", bundleType = "coinset", payId = "coins35000", fbId = "coins35000.php", fbGraphId = "1045600525489072", powerUpId = "coins", price = 2.99, num = 35000 });
		items.Add (new PriceListItem () { bundleId ="coinset3", bundleType = "coinset", payId = "coins125000", fbId = "coins125000.php", fbGraphId = "960946204023493", powerUpId = "coins", price = 9.99, num = 125000 });
		items.Add (new PriceListItem () { bundleId ="coinset4", bundleType = "coinset", payId = "coins270000", fbId = "coins270000.php", fbGraphId = "1095337447206902", powerUpId = "coins", price = 19.99, num = 270000 });
		items.Add (new PriceListItem () { bundleId ="coinset5", bundleType = "coinset", payId = "coins700000", fbId = "coins700000.php", fbGraphId = "741929305910709", powerUpId = "coins", price = 49.99, num = 700000 });
		// Deals carry an extra reward in addonType and addonNum, here XP, on top of num coins.
		// Entries without these fields keep the default addonType "none" and addonNum 0.
		items.Add (new PriceListItem () { bundleId ="deal1", bundleType = "deal", payId = "coins1000000", fbId = "coins1000000.php", fbGraphId = "909565392500364", powerUpId = "coins", price = 49.99, addonType="XP", addonNum=1500, num = 1000000 });
		items.Add (new PriceListItem () { bundleId ="deal2", bundleType = "deal", payId = "coins200000", fbId = "coins200000.php", fbGraphId = "1415550975137939", powerUpId = "coins", price = 9.99, addonType="XP", addonNum=300, num = 200000 });
		items.Add (new PriceListItem () { bundleId ="deal3", bundleType = "deal", payId = "coins50000", fbId = "coins50000.php", fbGraphId = "969093933207396", powerUpId = "coins", price = 2.99, addonType="XP", addonNum=100, num = 50000 });
		items.Add (new PriceListItem () { bundleId ="piggy", bundleType = "piggy", payId = "piggy", fbId = "piggy.php", fbGraphId = "1285443141484293", powerUpId = "piggy", price = 1.99, num = 1 });
		items.Add (new PriceListItem () { bundleId ="goldenSlot", bundleType = "slots", payId = "goldenslot", fbId = "goldenslot.php", fbGraphId = "1354422284585673", powerUpId = "goldenslot", price = 4.99, num = 1 });
		items.Add (new PriceListItem () { bundleId ="egyptSlot", bundleType = "slots", payId = "egyptslot", fbId = "egyptslot.php", fbGraphId = "806457889455139", powerUpId = "egyptslot", price = 9.99, num = 1 });

		items.Add (new PriceListItem () { bundleId ="gemset1", bundleType = "gemset", payId = "gems3", fbId = "gems3.php", fbGraphId = "958064700970475", powerUpId = "gems", price = 0.99, num = 3 });
		items.Add (new PriceListItem () { bundleId ="gemset2", bundleType = "gemset", payId = "gems10", fbId = "gems10.php", fbGraphId = "1202137899809215", powerUpId = "gems", price = 2.99, num = 10 });
		items.Add (new PriceListItem () { bundleId ="gemset3", bundleType = "gemset", payId = "gems35", fbId = "gems35.php", fbGraphId = "1244807738896791", powerUpId = "gems", price = 8.99, num = 35 });
		items.Add (new PriceListItem () { bundleId ="gemset4", bundleType = "gemset", payId = "gems100", fbId = "gems100.php", fbGraphId = "1175571065834619", powerUpId = "gems", price = 24.99, num = 100 });
		items.Add (new PriceListItem () { bundleId ="gemset5", bundleType = "gemset", payId = "gems200", fbId = "gems200.php", fbGraphId = "1192685044138629", powerUpId = "gems", price = 44.99, num = 200 });

	}
	public static PriceListItem FindOneItemByBundle(string name)
	{
		return (from item in items.ToArray() where item.bundleId == name select item).FirstOrDefault ();
	}
	public static List<PriceListItem> FindManyItemsByBundleType(string name)
	{
		return (from item in items.ToArray() where item.bundleType == name select item).ToList ();
	}
	public static PriceListItem FindOneItemByPayId(string name)
	{
		return (from item in items.ToArray() where item.payId == name select item).FirstOrDefault ();
	}
	/// <summary>
	/// Several entries share powerUpId "coins" or "gems", so this returns the first such entry, for
	/// example coinset1 for "coins". FindManyItemByPowerupId returns all of them.
	/// </summary>
	public static PriceListItem FindOneItemByPowerupId(string id)
	{
		return (from item in items.ToArray() where item.powerUpId == id select item).FirstOrDefault ();
	}
	public static List<PriceListItem> FindManyItemByPowerupId(string id)
	{
		return (from item in items.ToArray() where item.powerUpId == id select item).ToList ();
	}

}
