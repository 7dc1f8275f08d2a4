/*
 * Keeps process-wide session state in public static fields that any code can read and change. It
 * covers platform flags, player identity, update timings, friend and request lists, and references
 * to shared services. The defaults hold until other code sets them. For example, isMobile starts
 * true, so outside iOS PaymentManager picks GooglePayment unless the flag is changed before its
 * Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SESSION {
	public static int logSignificance = 0;
	public static int errorlogSignificance = 0;
	public static bool isDebug = false;
	public static bool isAdmin = false;//true for admins testing purposes
	public static bool isMobile = true;
	public static bool isWebGL = false;
	public static bool isFBCanvas = false;
	public static bool isKongregate = false;
	public static bool isQueryReporting = false;
	public static bool isInitialRequestSent = false;
	public static bool isGameConfigReceived = false;
	public static bool isNewPlayer = false;
	/// <summary>
	/// A random GUID is formatted as 32 hex digits without hyphens, once, when the class is first
	/// used.
	/// </summary>
	public static string sessionId = Guid.NewGuid().ToString("N");

	public static bool isBonusReady = false;
	public static string bonusCode = string.Empty;
	public static string protocol = "https://";
	public static string uid = "0"; //player's id to use in API calls
	public static string first_name = string.Empty;
	public static string name = string.Empty;
	public static int friends_num = 0; //number of friends (in case of apk, 
										//it determines if player has started the game without counting in fb api.
	public static int slot_status = 0;
	public static int valuableUpdatePeriod = 5;
	public static int idleUpdatePeriod = 5;
	public static int piggyPercent = 20;

	public static int xp_for_tournament_lost = 100;

	public static List<FriendsData> friendsData = new List<FriendsData>();
	public static List<FriendsData> AllFriendsData = new List<FriendsData>();
	public static List<FriendsData> InvitableFriendsData = new List<FriendsData>();
	public static List<RequestItem> requestsData = new List<RequestItem>();

	/// <summary>
	/// The service references stay null until they are assigned elsewhere, so reading them earlier
	/// gives null.
	/// </summary>
	public static INetworkService NetworkService = null;

	public static string appVersion;
	public static BackboneService backboneService;
	public static StorageManager sm;
	public static CommunicationManager communicationManager;
	public static Valuables vi = null;
	public static GameObject activeSlotPrefab = null;
	public static string activeSlotName = null;
}
