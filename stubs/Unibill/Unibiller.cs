// Stand-in for the Unibill billing package: a store that answers every purchase unpaid, unless a
// test has approved the next one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unibill
{
	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem;
		public string Receipt;
	}

	public class PurchaseFailedEvent
	{
		public PurchasableItem PurchasedItem;
	}
}

public enum UnibillState { SUCCESS }

public enum BillingPlatform { GooglePlay }

public class PurchasableItem
{
	public string Id;
	public string name;
}

public static class Unibiller
{
	static bool approveNext;
	static readonly Dictionary<string, int> purchases = new Dictionary<string, int>();

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<Unibill.PurchaseEvent> onPurchaseCompleteEvent;

	public static BillingPlatform BillingPlatform
	{
		get { return BillingPlatform.GooglePlay; }
	}

	public static void Initialise()
	{
		Debug.Log("[Unibill] Initialise");
		EngineLoop.NextFrame(() =>
		{
			if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
		});
	}

	/// <summary>
	/// Answers on the next frame: failed (unpaid), or completed when a test approved it.
	/// </summary>
	public static void initiatePurchase(string id)
	{
		var item = new PurchasableItem { Id = id, name = id };
		var paid = approveNext;
		approveNext = false;
		Debug.Log("[Unibill] initiatePurchase " + id + (paid ? ": paid" : ": not paid"));
		EngineLoop.NextFrame(() =>
		{
			if (paid)
			{
				purchases[id] = GetPurchaseCount(item) + 1;
				if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new Unibill.PurchaseEvent { PurchasedItem = item, Receipt = "receipt-" + id });
			}
			else if (onPurchaseFailed != null)
			{
				onPurchaseFailed(new Unibill.PurchaseFailedEvent { PurchasedItem = item });
			}
		});
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		int n;
		return purchases.TryGetValue(item.Id, out n) ? n : 0;
	}

	/// <summary>
	/// Only tests call this: the next initiatePurchase completes paid.
	/// </summary>
	public static void ApproveNextPurchaseForTest()
	{
		approveNext = true;
	}

	/// <summary>
	/// For tests: clears the handlers, the approval and the purchase counts.
	/// </summary>
	public static void Reset()
	{
		onBillerReady = null;
		onTransactionsRestored = null;
		onPurchaseFailed = null;
		onPurchaseCompleteEvent = null;
		approveNext = false;
		purchases.Clear();
	}
}
