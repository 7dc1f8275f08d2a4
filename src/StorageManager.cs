/*
 * Stores the player's settings, currency counts, dates and unlocked slot names in Unity
 * PlayerPrefs behind typed get and set methods, with a static dictionary cache for each value type
 * in front. A read fills its cache entry from PlayerPrefs on first access. A write drops the
 * cached entry, writes PlayerPrefs and saves, so the next read reloads the stored value. Dates are
 * kept as invariant-culture text, flags as ints and unlocked slots as one comma-joined string.
 * packPlayerData turns stored values into JSON-shaped text, and the unpack methods write back
 * whichever fields a decoded dictionary contains, logging any exception through
 * SESSION.communicationManager.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

public class StorageManager {
	/// <summary>
	/// The caches are static, so every StorageManager object shares them. A key that is present
	/// holds the value last read from PlayerPrefs, and a key that is absent is loaded on its next
	/// read.
	/// </summary>
	private static Dictionary<string,int> intCache		= new Dictionary<string, int>();
	private static Dictionary<string,float> floatCache	= new Dictionary<string, float>();
	private static Dictionary<string,string> stringCache = new Dictionary<string, string>();
	private static StorageManager StorageManagerInstance = null;
	/// <summary>
	/// Creates the object on the first call and returns that same object afterwards; because the
	/// caches are static, an object built with new still sees the same cached values.
	/// </summary>
	public static StorageManager GetInstance() {
		if(StorageManagerInstance == null) {
			StorageManagerInstance = new StorageManager();
		}
		return StorageManagerInstance;
	}
	
	/// <summary>
	/// Dates are stored as DateTime.ToString() text and read back with Convert.ToDateTime, both in
	/// the invariant culture, so a change of the device's culture does not change them. A missing
	/// key reads as an empty string and maps to DateTime.MinValue, so "never sent" compares as
	/// older than any real date.
	/// </summary>
	public DateTime GetLastFeedSentDate() {
		string str = getStringVal("fsd");
		if (str==string.Empty) return DateTime.MinValue;
		return Convert.ToDateTime(str, CultureInfo.InvariantCulture);
	}
	public void SetLastFeedSentDate(DateTime date) {
		setStringVal("fsd",date.ToString(CultureInfo.InvariantCulture));
	}
	/// <summary>
	/// Uses the same text scheme and the same DateTime.MinValue default as the feed date, under the
	/// key "cod".
	/// </summary>
	public DateTime GetLastCashoutDate() {
		string str = getStringVal("cod");
		if (str==string.Empty) return DateTime.MinValue;
		return Convert.ToDateTime(str, CultureInfo.InvariantCulture);
	}
	public void SetLastCashoutDate(DateTime date) {
		setStringVal("cod",date.ToString(CultureInfo.InvariantCulture));
	}
	public void SetFeedInterval(int val){		
		setIntVal("sfi",val);
	}
	/// <summary>
	/// An unset key reads as 0, because PlayerPrefs.GetInt returns 0 for a missing key.
	/// </summary>
	public int GetFeedInteval(){		
		return getIntVal("sfi");
	}
	/// <summary>
	/// Each uid gets its own key, so for example uid "42" is stored under "ht_42" and its date is
	/// independent of every other uid.
	/// </summary>
	public DateTime GetFreeCoinsBonusSendDateForUid(string uid) {
		string str = getStringVal("ht_"+uid);
		if (str==string.Empty) return DateTime.MinValue;
		return Convert.ToDateTime(str, CultureInfo.InvariantCulture);
	}
	public void SetFreeCoinsBonusSendDateForUid(string uid, DateTime date) {
		setStringVal("ht_"+uid,date.ToString(CultureInfo.InvariantCulture));
	}
	public void SetLifeLostDate(DateTime dt) {
		string strDt = dt.ToString(CultureInfo.InvariantCulture);
		setStringVal("lifeLost", strDt);
	}
	public DateTime GetLifeLostDate() {
		string str = getStringVal("lifeLost");
		// Unlike the other date getters, a missing value maps to DateTime.MaxValue, so an absent
		// date compares as later than any real date.
		if (str==string.Empty) return DateTime.MaxValue;
		return Convert.ToDateTime(str, CultureInfo.InvariantCulture);
	}
	public void SetLastDailyVisit(DateTime dt) {
		string strDt = dt.ToString(CultureInfo.InvariantCulture);
		setStringVal("lastDailyVisit", strDt);
	}
	
	public void SetTournamentTF(string tf) {
		setStringVal("tourtf", tf);
	}
	
	public string GetTournamentTF() {
		return getStringVal("tourtf");
	}
	

	/// <summary>
	/// Rewrites the whole comma-joined string only when the name is new: for stored "a,b", adding
	/// "c" saves "a,b,c", while adding "b" writes nothing.
	/// </summary>
	public void AddUnlockedSlot(string slot){
		List<string> unlockedSlots = GetUnlockedSlotList ();
		if (!unlockedSlots.Contains (slot)) {
			unlockedSlots.Add (slot);
			string newList = string.Join(",",unlockedSlots.ToArray());
			
			setStringVal ("unlockedSlots", newList);
		}
	}
	
	/// <summary>
	/// Merges server slots with local ones and never removes any. Union also drops duplicates, for
	/// example local "a,b" plus server "b,c" gives "a,b,c". Empty names, as from an empty server
	/// string, are skipped.
	/// </summary>
	public void UpdateUnlockedSlot(string slots){
		List<string> unlockedSlots = GetUnlockedSlotList ();
		List<string> serverSlots = (slots.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries)).ToList();
		
		List<string> newSlots = unlockedSlots.Union(serverSlots).ToList();
		
		string newList = string.Join(",",newSlots.ToArray());
		
		setStringVal ("unlockedSlots", newList);
		
	}
	
	public List<string> GetUnlockedSlotList() {
		// An empty string is handled first because Split on "" would return a list holding one
		// empty name; the second getStringVal call is answered from the cache.
		if (getStringVal("unlockedSlots")==string.Empty) return new List<string>();
		return getStringVal("unlockedSlots").Split(',').ToList();
	}
	public string GetUnlockedSlots() {
		return getStringVal("unlockedSlots");
	}
	public DateTime GetLastDailyVisit() {
		string str = getStringVal("lastDailyVisit");
		if (str==string.Empty) return DateTime.MinValue;
		return Convert.ToDateTime(str, CultureInfo.InvariantCulture);
	}
	public void SetAskedForPublishActionDate(DateTime dt) {
		string strDt = dt.ToString(CultureInfo.InvariantCulture);
		setStringVal("nextAsk4PublishDate", strDt);
	}
	public DateTime GetAskedForPublishActionDate() {
		string str = getStringVal("nextAsk4PublishDate");
		if (str==string.Empty) return DateTime.MinValue;
		return Convert.ToDateTime(str, CultureInfo.InvariantCulture);
	}
	public void SetLastInviteDate(DateTime dt) {
		string strDt = dt.ToString(CultureInfo.InvariantCulture);
		setStringVal("lastInviteDate", strDt);
	}
	public DateTime GetLastInviteDate() {
		string str = getStringVal("lastInviteDate");
		if (str==string.Empty) return DateTime.MinValue;
		return Convert.ToDateTime(str, CultureInfo.InvariantCulture);
	}
	public void SetLastBonusDate(DateTime dt){
		string strDt = dt.ToString(CultureInfo.InvariantCulture);
		setStringVal("timeBonusDate", strDt);
	}
	public DateTime GetLastBonusDate() {
		string str = getStringVal("timeBonusDate");
		if (str==string.Empty) return DateTime.MinValue;
		return Convert.ToDateTime(str, CultureInfo.InvariantCulture);
	}
	public void SetSoundVolume(float val){
		setFloatVal("soundVolume",val);
	}
	/// <summary>
	/// An unset volume reads as 0f, the PlayerPrefs.GetFloat default.
	/// </summary>
	public float GetSoundVolume() {
		return getFloatVal("soundVolume");
	}
	
	public void SetUnusedGemDialogFlag (bool val) {
		setIntVal ("f_ug", val ? 1 : 0);
	}
	public bool GetUnusedGemDialogFlag () {
		int val = getIntVal ("f_ug");
		// Only the stored value 1 counts as true, so a missing key (0) reads as false.
		return (val == 1);
	}
	public void SetSoundOn(bool val) {
		// On is stored as 1 and off as -1, so that the unset value 0 can be told apart from off.
		setIntVal("soundon", val ? 1 : (-1));
	}
	public bool IsSoundOn(){
		int val = getIntVal("soundon");
		// Only an explicit -1 means off, so on a fresh install (0) sound reads as on; music below
		// follows the same rule.
		return (val != (-1));
	}
	public void SetMusicOn(bool val) {
		setIntVal("musicon", val ? 1 : (-1));
	}
	public bool IsMusicOn(){
		int val = getIntVal("musicon");
		return (val != (-1));
	}
	public int GetInstalledAppsNum() {
		return getIntVal("installedappsnum");
	}
	public void SetInstalledAppsNum(int num){
		setIntVal("installedappsnum",num);
	}
	public int GetPiggyBank(){
		return getIntVal("piggyBank");
	}
	public void SetPiggyBank(int num){
		setIntVal("piggyBank",num);
	}
	public int GetExp(){
		return getIntVal("exp");
	}
	public void SetExp(int num){
		setIntVal("exp",num);
	}
	public void SetLives(int val) {
		setIntVal("lives",val);
	}
	public int GetLives() {
		return getIntVal("lives");
	}
	public void SetChips(int val) {
		setIntVal("chips",val);
	}
	public int GetChips() {
		return getIntVal("chips");
	}
	public void SetGems(int val){
		setIntVal("gems",val);
	}
	public int GetGems(){
		return getIntVal("gems");
	}
	public void SetSilver(int val){
		setIntVal("silver",val);
	}
	public int GetSilver(){
		return getIntVal("silver");
	}
	public void SetGold(int val){
		setIntVal("gold",val);
	}
	public int GetGold(){
		return getIntVal("gold");
	}
	
	
	/// <summary>
	/// These "valuable" counters are kept under keys separate from the plain counts, and
	/// resetPlayerData zeroes both sets.
	/// </summary>
	public void SetChipsValuable(int val) {
		setIntVal("chipsvaluable", val);
	}
	
	public int GetChipsValuable() {
		return getIntVal("chipsvaluable");
	}
	
	public void SetGemsValuable(int val) {
		setIntVal("gemsvaluable", val);
	}
	
	public int GetGemsValuable() {
		return getIntVal("gemsvaluable");
	}
	
	public void SetGoldValuable(int val) {
		setIntVal("goldvaluable", val);
	}
	
	public int GetGoldValuable() {
		return getIntVal("goldvaluable");
	}
	
	public void SetSilverValuable(int val) {
		setIntVal("silvervaluable", val);
	}
	
	public int GetSilverValuable() {
		return getIntVal("silvervaluable");
	}
	
	public void SetPiggyValuable(int val) {
		setIntVal("piggyvaluable", val);
	}
	
	public int GetPiggyValuable() {
		return getIntVal("piggyvaluable");
	}
	
	public void SetExpValuable(int val) {
		setIntVal("expvaluable", val);
	}
	
	public int GetExpValuable() {
		return getIntVal("expvaluable");
	}
	
	public void SetUnlockedChangedValuable(bool val) {
		setIntVal("unlockedchangedvaluable", val? 1: -1);
	}
	
	public bool GetUnlockedChangedValuable() {
		int val = getIntVal("unlockedchangedvaluable");
		// Although this is stored as 1/-1 like the sound flags, the test here is == 1, so an unset
		// key reads as false rather than true.
		return (val == 1);
	}
	
	public void SetGameNum(int val){
		setIntVal("gameNum",val);
	}
	public int GetGameNum(){
		return getIntVal("gameNum");
	}
	public void SetDailyBonusInterval(int val){
		setIntVal("dbinter",val);
	}
	public int GetDailyBonusInterval(){
		int res = getIntVal("dbinter");
		// A stored 0 is treated as unset and replaced by App.param.dailyBonusIntervalDefault, so
		// an interval of 0 cannot be kept through this getter.
		if (res==0) res = App.param.dailyBonusIntervalDefault;
		return res;
	}
	public void SetStoredUid(string uid){
		setStringVal("storedUid",uid);
	}
	public string GetStoredUid(){
		string uid = getStringVal("storedUid");
		// A missing or empty uid reads as "0", and packPlayerData and unpackPlayerData pass that
		// value on.
		return (string.IsNullOrEmpty(uid))? "0" : uid;
	}
	public void SetTempId(string id){
		setStringVal("tempId",id);
	}
	public string GetTempId(){
		string tempId = getStringVal("tempId");
		return (string.IsNullOrEmpty(tempId))? string.Empty : tempId;
	}
	public void SetStoredName(string name){
		setStringVal("storedName",name);
	}
	public string GetStoredName(){
		string name = getStringVal("storedName");
		return (string.IsNullOrEmpty(name))? string.Empty : name;
	}
	
	public void SetCurrentCashOutAppId(string id){		
		setStringVal("cashOutId", id);
	}
	
	public string GetCurrentCashOutAppId(){		
		string id = getStringVal("cashOutId");
		return id;
	}
	
	public void SetBonusId(string id){
		setStringVal("bonusId",id);
	}
	
	public string GetBonusId(){
		string id = getStringVal("bonusId");
		return id;
	}
	
	/// <summary>
	/// Removes the key from both the cache and PlayerPrefs, so GetBonusId then returns the
	/// PlayerPrefs default for a missing string.
	/// </summary>
	public void ResetBonusId(){
		resetStringVal("bonusId");
	}
	
	
	/// <summary>
	/// Builds JSON-shaped text by concatenation: uid, tid, fn and unlockedSlots go in quotes and
	/// the counts go in as bare numbers. After resetPlayerData on a fresh install the result is
	/// {"uid":"0","tid":"","fn":"","chips":10000,"gems":0,"silver":0,"gold":0,"piggyBank":0,"exp":0,"unlockedSlots":""}.
	/// </summary>
	public string packPlayerData() {		
		System.Text.StringBuilder builder = new System.Text.StringBuilder ();				
		builder.Append ("{");		
		builder.Append ("\"uid\":\"" + GetStoredUid() + "\",");
		builder.Append ("\"tid\":\"" + GetTempId() + "\",");
		builder.Append ("\"fn\":\"" + GetStoredName() + "\",");
		builder.Append ("\"chips\":" + GetChips() + ",");
		builder.Append ("\"gems\":" + GetGems() + ",");		
		builder.Append ("\"silver\":" + GetSilver () + ",");
		builder.Append ("\"gold\":" + GetGold () + ",");
		builder.Append ("\"piggyBank\":" + GetPiggyBank () + ",");
		builder.Append ("\"exp\":" + GetExp () + ",");
		builder.Append ("\"unlockedSlots\":\"" + GetUnlockedSlots () + "\"");
		builder.Append ("}");
		
		return builder.ToString ();
	}
	
	/// <summary>
	/// Restores the starting balance of 10000 chips and zeroes the other counts and their valuable
	/// copies. The slot string is cleared directly because UpdateUnlockedSlot only adds names. The
	/// uid, name, dates and sound settings are left as they are.
	/// </summary>
	public void resetPlayerData() {
		SetChips(10000);
		SetGems(0);
		SetExp(0);
		SetGold(0);
		SetSilver(0);
		SetPiggyBank(0);
		setStringVal("unlockedSlots", string.Empty);
		SetChipsValuable(0);
		SetGemsValuable(0);
		SetExpValuable(0);
		SetGoldValuable(0);
		SetSilverValuable(0);
		SetPiggyValuable(0);
		SetUnlockedChangedValuable(false);
	}
	
	/// <summary>
	/// jdata must be a Dictionary&lt;string, object&gt;; any other type makes the cast throw, and
	/// the exception is logged below. Each setter saves on its own, so fields written before a
	/// failing one stay stored.
	/// </summary>
	public void unpackValuablesData(object jdata){
		try {
		Dictionary<string, object> data = (Dictionary<string, object>)jdata;
		
		bool isPush = false;
			
		if(data.ContainsKey("push")) {
			// Only the presence of "push" matters; its value is never read.
			isPush = true;
		}
		
		if(data.ContainsKey("chips")) {			
			// Convert.ToInt32 accepts boxed long or double values, but a number outside the int
			// range throws OverflowException, which the catch below logs.
			int val = Convert.ToInt32 (data ["chips"]);
			SetChips (val);
			
			// For a push message the chip value is also copied into the running slot's balance and
			// its money display is refreshed, but only when SlotMeta.THIS and its elosSlot both
			// exist.
			if(isPush && SlotMeta.THIS != null && SlotMeta.THIS.elosSlot != null) {
				SlotMeta.THIS.elosSlot.slot.gameInfo.balance = val;
				SlotMeta.THIS.elosSlot.ui.RefreshMoney();
			}
		}
		if(data.ContainsKey("piggyBank")) {			
			SetPiggyBank(Convert.ToInt32 (data ["piggyBank"]));
		}
		if(data.ContainsKey("exp")) {			
			SetExp(Convert.ToInt32 (data ["exp"]));
		}
		if(data.ContainsKey("gems")) {			
			SetGems(Convert.ToInt32 (data ["gems"]));
		}
		if(data.ContainsKey("silver")) {			
			SetSilver (Convert.ToInt32(data ["silver"]));
		}
		if(data.ContainsKey("gold")) {			
			SetGold (Convert.ToInt32(data ["gold"]));
		}
		if (data.ContainsKey ("unlockedSlots")) {			
			UpdateUnlockedSlot (data ["unlockedSlots"].ToString());
		}		
		}catch(Exception ex){
			string stackTrase		=	ex.StackTrace.ToString();
			SESSION.communicationManager.Logger(ex.Message, 1, "error", stackTrase, null);
		}
		
	}
	
	/// <summary>
	/// Handles the same currency fields as unpackValuablesData, and also copies uid, fn, name,
	/// friends_num and slot_status into SESSION. Of these, only uid and fn are stored.
	/// </summary>
	public void unpackPlayerData(object jdata) {			
		try {
		Dictionary<string, object> data = (Dictionary<string, object>)jdata;
		
		if(data.ContainsKey("uid")) {
			SESSION.sm.SetStoredUid(data ["uid"].ToString());
			// Reading the value back through GetStoredUid means that an empty uid from the server
			// sets SESSION.uid to "0".
			SESSION.uid = SESSION.sm.GetStoredUid();
		}
		if(data.ContainsKey("fn")) {			
			SetStoredName(data ["fn"].ToString());
			SESSION.first_name = GetStoredName();
		}
		if(data.ContainsKey("name")) {			
			SESSION.name = data ["name"].ToString();
		}
		if(data.ContainsKey("friends_num")) {			
			SESSION.friends_num = Convert.ToInt32(data ["friends_num"]);
		}
		if(data.ContainsKey("slot_status")) {			
			SESSION.slot_status = Convert.ToInt32(data ["slot_status"]);
		}
		if(data.ContainsKey("chips")) {			
			SetChips (Convert.ToInt32 (data ["chips"]));
		}
		if(data.ContainsKey("piggyBank")) {			
			SetPiggyBank (Convert.ToInt32 (data ["piggyBank"]));
		}
		if(data.ContainsKey("exp")) {			
			SetExp (Convert.ToInt32 (data ["exp"]));
		}
		if(data.ContainsKey("gems")) {			
			SetGems (Convert.ToInt32 (data ["gems"]));
		}
		if(data.ContainsKey("silver")) {			
			SetSilver (Convert.ToInt32 (data ["silver"]));
		}
		if(data.ContainsKey("gold")) {			
			SetGold (Convert.ToInt32 (data ["gold"]));
		}
		if (data.ContainsKey ("unlockedSlots")) {			
			UpdateUnlockedSlot (data ["unlockedSlots"].ToString());
		}
		// This runs after every field has been written, and it is skipped if any earlier step
		// throws.
		SESSION.vi.RestoreValuablesFromStorage ();
		}catch(Exception ex){
			string stackTrase		=	ex.StackTrace.ToString();
			SESSION.communicationManager.Logger(ex.Message, 1, "error", stackTrase, null);
		}
	}
	
	
	/// <summary>
	/// DeleteAll removes every PlayerPrefs key, including keys this class never uses. The caches
	/// must be reset afterwards, or the getters would keep returning the deleted values.
	/// </summary>
	public void removeAllPlayerStorage() {
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.Save();
		
		resetCache();
	}
	
	private void resetCache() {
		intCache = new Dictionary<string, int>();
		floatCache = new Dictionary<string, float>();
		stringCache = new Dictionary<string, string>();
	}
	
	
	
	private int getIntVal(string key) {
		if(!intCache.ContainsKey(key)) {
			// The first read of a key caches PlayerPrefs.GetInt, which is 0 when the key was never
			// set.
			intCache.Add(key, PlayerPrefs.GetInt(key));
		}
		return intCache[key];
	}
	
	private void setIntVal(string key, int value) {
		// The cache entry is dropped rather than updated, so the next getIntVal reloads from
		// PlayerPrefs; each write also calls Save at once.
		if(intCache.ContainsKey(key)) {
			intCache.Remove(key);
		}
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save ();
	}
	
	private void resetIntVal(string key) {
		intCache.Remove(key);
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save ();
	}
	
	private float getFloatVal(string key) {
		if(!floatCache.ContainsKey(key)) {
			floatCache.Add(key, PlayerPrefs.GetFloat(key));
		}
		return floatCache[key];
	}
	
	private void setFloatVal(string key, float value) {
		if(floatCache.ContainsKey(key)) {
			floatCache.Remove(key);
		}
		PlayerPrefs.SetFloat(key, value);
		PlayerPrefs.Save ();
	}
	private void resetFloatVal(string key) {
		floatCache.Remove(key);
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save ();
	}
	
	private string getStringVal(string key) {
		if(!stringCache.ContainsKey(key)) {
			stringCache.Add(key, PlayerPrefs.GetString(key));
		}
		return stringCache[key];
	}
	
	/// <summary>
	/// With forceSaving set to false the value reaches PlayerPrefs but is not flushed to disk until
	/// the next Save; every call here uses the default of true.
	/// </summary>
	private void setStringVal(string key, string value, bool forceSaving = true) {
		if(stringCache.ContainsKey(key)) {
			stringCache.Remove(key);
		}
		PlayerPrefs.SetString(key, value);		
		if (forceSaving) {
			PlayerPrefs.Save ();
		}
	}
	
	
	
	/// <summary>
	/// Parses like the date getters, but it returns DateTime.MinValue for empty text and for text
	/// that fails to parse, instead of letting the parse exception through.
	/// </summary>
	private DateTime ConvertToDateTime(string date) {
		DateTime res;
		if (date==string.Empty) {
			return DateTime.MinValue;
		}
		try {
			res = Convert.ToDateTime(date, CultureInfo.InvariantCulture);	
		}catch{
			res = DateTime.MinValue;	
		}
		return res;
	}
	
	private void resetStringVal(string key) {
		stringCache.Remove(key);
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save ();
	}
}
