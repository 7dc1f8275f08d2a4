using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The player's valuables (chips, gems, xp, piggy bank, gold, silver). Every change is stored at
/// once and also added to a pending change that is sent to the backbone every
/// SESSION.valuableUpdatePeriod seconds.
/// </summary>
public class Valuables : MonoBehaviour
{
	void Awake ()
	{
		if (SESSION.vi == null) {
			SESSION.vi = this;
		}
	}

	void Start ()
	{
		StartCoroutine (syncValuables ());
	}

	IEnumerator syncValuables ()
	{
		while (true) {
			yield return new WaitForSeconds (SESSION.valuableUpdatePeriod);
			SESSION.communicationManager.UpdateBBWithValuables ();
		}
	}

	/// <summary>
	/// Changes the chips and shows the new balance in a running slot.
	/// </summary>
	public void UpdateChipsFromOutside (int change)
	{
		SESSION.sm.SetChips (SESSION.sm.GetChips () + change);
		SESSION.sm.SetChipsValuable (SESSION.sm.GetChipsValuable () + change);
		RestoreValuablesFromStorage ();
	}

	public void UpdateGems (int change)
	{
		SESSION.sm.SetGems (SESSION.sm.GetGems () + change);
		SESSION.sm.SetGemsValuable (SESSION.sm.GetGemsValuable () + change);
	}

	public void UpdateExp (int change)
	{
		SESSION.sm.SetExp (SESSION.sm.GetExp () + change);
		SESSION.sm.SetExpValuable (SESSION.sm.GetExpValuable () + change);
	}

	public void UpdatePiggyBank (int change)
	{
		SESSION.sm.SetPiggyBank (SESSION.sm.GetPiggyBank () + change);
		SESSION.sm.SetPiggyValuable (SESSION.sm.GetPiggyValuable () + change);
	}

	public void UpdateGold (int change)
	{
		SESSION.sm.SetGold (SESSION.sm.GetGold () + change);
		SESSION.sm.SetGoldValuable (SESSION.sm.GetGoldValuable () + change);
	}

	public void UpdateSilver (int change)
	{
		SESSION.sm.SetSilver (SESSION.sm.GetSilver () + change);
		SESSION.sm.SetSilverValuable (SESSION.sm.GetSilverValuable () + change);
	}

	/// <summary>
	/// Marks the unlocked slot list as changed, so the next update sends it.
	/// </summary>
	public void updateUnlockedSlot ()
	{
		SESSION.sm.SetUnlockedChangedValuable (true);
	}

	/// <summary>
	/// The pending changes as JSON, only the non-zero ones, e.g. {"chips":-1200,"gems":2}; the
	/// unlocked slot list is added when it changed. "{}" when nothing is pending.
	/// </summary>
	public string packBalanceData ()
	{
		Dictionary<string, object> pack = new Dictionary<string, object> ();
		addChange (pack, "chips", SESSION.sm.GetChipsValuable ());
		addChange (pack, "gems", SESSION.sm.GetGemsValuable ());
		addChange (pack, "exp", SESSION.sm.GetExpValuable ());
		addChange (pack, "piggyBank", SESSION.sm.GetPiggyValuable ());
		addChange (pack, "gold", SESSION.sm.GetGoldValuable ());
		addChange (pack, "silver", SESSION.sm.GetSilverValuable ());
		if (SESSION.sm.GetUnlockedChangedValuable ()) {
			pack.Add ("unlockedSlots", SESSION.sm.GetUnlockedSlots ());
		}
		return JsonMapper.ToJson (pack);
	}

	private void addChange (Dictionary<string, object> pack, string name, int change)
	{
		if (change != 0) {
			pack.Add (name, change);
		}
	}

	/// <summary>
	/// Takes the changes the backbone applied off the pending ones; changes made since the request
	/// stay pending.
	/// </summary>
	public void UnpackResponse (object jdata)
	{
		Dictionary<string, object> data = (Dictionary<string, object>)jdata;
		if (data.ContainsKey ("chips")) {
			SESSION.sm.SetChipsValuable (SESSION.sm.GetChipsValuable () - Convert.ToInt32 (data ["chips"]));
		}
		if (data.ContainsKey ("gems")) {
			SESSION.sm.SetGemsValuable (SESSION.sm.GetGemsValuable () - Convert.ToInt32 (data ["gems"]));
		}
		if (data.ContainsKey ("exp")) {
			SESSION.sm.SetExpValuable (SESSION.sm.GetExpValuable () - Convert.ToInt32 (data ["exp"]));
		}
		if (data.ContainsKey ("piggyBank")) {
			SESSION.sm.SetPiggyValuable (SESSION.sm.GetPiggyValuable () - Convert.ToInt32 (data ["piggyBank"]));
		}
		if (data.ContainsKey ("gold")) {
			SESSION.sm.SetGoldValuable (SESSION.sm.GetGoldValuable () - Convert.ToInt32 (data ["gold"]));
		}
		if (data.ContainsKey ("silver")) {
			SESSION.sm.SetSilverValuable (SESSION.sm.GetSilverValuable () - Convert.ToInt32 (data ["silver"]));
		}
		if (data.ContainsKey ("unlockedSlots") && data ["unlockedSlots"].ToString () == SESSION.sm.GetUnlockedSlots ()) {
			SESSION.sm.SetUnlockedChangedValuable (false);
		}
	}

	/// <summary>
	/// Shows the stored chips in a running slot.
	/// </summary>
	public void RestoreValuablesFromStorage ()
	{
		if (SlotMeta.THIS != null) {
			SlotMeta.THIS.elosSlot.slot.gameInfo.balance = SESSION.sm.GetChips ();
			SlotMeta.THIS.elosSlot.ui.RefreshMoney ();
		}
	}
}
