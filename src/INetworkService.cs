/*
 * Contract for the social network layer, whose kind GetNetworkType reports. Code in this document
 * uses it for login state and login, app metadata readiness, installed-app checks, per-app user
 * ids and sending the daily bonus on non-mobile builds.
 */
using System.Collections.Generic;
using Facebook.Unity;

public interface INetworkService
{
    NetworkServiceType GetNetworkType();

    void StartService();
	
	void Login();

	void GetFriendsData();

    void GetAllFriendsData();

	void OpenUserProfilePage(string uid);

    void SendInviteToFriends(List<string> uids);

    string GetProfilePicURL(string uid, int size);

    bool IsUserLoggedIn();

    /// <summary>
    /// CashOutWelcome polls this after login before rebuilding the cash-out dialog.
    /// </summary>
    bool IsAppMetaReady();

	bool IsFriendsDataReady();

    bool IsAllFriendsDataReady();

	bool IsPublishActionFlagChecked();

	bool IsPublishPermissionGiven();

	void InviteFriends(System.Action callback = null);
		
	void ShareDialog(string shareLink, string shareTitle, string shareDescription,
		string shareImage, FacebookDelegate<IShareResult> callback);

	void ShareLevelResults(int level, System.Action callback = null);

	void ShareBigWin(System.Action callback = null);

	void ShareFreeSpin(System.Action callback = null);

	void ShareTournamentResults(int place, System.Action callback);

	void AskForPermission();

	void PublishAction();

	void CheckUserPermissions();

	void SendFreeCoinsBonusToFriends(FacebookDelegate<IAppRequestResult> result = null);

	void SendFreeCoinsBonusToFriends(List<FriendsData> friendsData, FacebookDelegate<IAppRequestResult> result = null);

	/// <summary>
	/// Called by DailyBonusDialog in place of local crediting when not on mobile.
	/// </summary>
	void SendDailyBonus();

	void refreshToken();

	void readRequests(System.Action callback);

	void loginWithPublishPermissions(FacebookDelegate<ILoginResult> authCallback);

	string getAuthToken();

	string getUserId();

	string getUserName();

	/// <summary>
	/// Decides the bonus add-on, the install prompt and which cash-out panel appears.
	/// </summary>
	bool appInstalled(string appId);

	/// <summary>
	/// Its result goes into the userid field of the cashout request payload.
	/// </summary>
	string getAppUserId(string appId);
}
