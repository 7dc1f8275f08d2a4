/*
 * Connects the game to the Facebook Unity SDK. It initialises the SDK, logs the player in, then
 * loads the profile, permissions, per-app user ids, friend lists and app requests through Graph
 * API queries. Each callback fills the SESSION lists and sets a readiness flag that the Is...Ready
 * getters expose. Control starts at StartService: when FB.Init finishes, onFBInitComplete, or
 * onFBLogin after a login, calls CheckUserPermissions and CheckUserIds and queries the profile,
 * and the profile callback then asks for both friend lists. Request, invite and share dialogs keep
 * the caller's Action in the single activeCallback slot, and their result handlers fire it through
 * invokeActiveCallback. Share methods keep a timestamp, bonus and picture key in fields that the
 * share callback later sends to the backend, so each report uses the values of the most recent
 * share.
 */
using MiniJSON;
using Facebook.Unity;
using DordadexToolkit;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every SDK and backend callback runs on an instance method of this component, so the flags, the
/// callback slot and the share fields below are shared by all of them.
/// </summary>
public class FBService : MonoBehaviour, INetworkService
{
    /// <summary>
    /// Set only in onFBInitComplete. initFB checks it so that a later StartService does not run
    /// FB.Init again once initialisation has finished.
    /// </summary>
    private bool isFBInitCompleted;
    /// <summary>
    /// Set true by onFBInitComplete when the SDK already holds a session, or by onFBLogin after a
    /// successful login. Nothing in this class sets it back to false.
    /// </summary>
    private bool isUserLoggedIn;
    /// <summary>
    /// Set as soon as userIdsCallback has gone through the id list and sent its backend requests.
    /// It does not wait for the cashout responses, so it means the app ids are known, not that
    /// their meta has arrived.
    /// </summary>
    private bool isAppMetaReady;
    /// <summary>
    /// Each of these three flags is cleared when its query starts and set true only by a callback
    /// that succeeded. After an error response, or when no query was sent because no one is logged
    /// in, the flag stays false.
    /// </summary>
    private bool isFriendsDataReady;
    private bool isAllFriendsDataReady;
    private bool isRequestsDataReady;
    /// <summary>
    /// False while a permissions query is in flight. permissionsCallback sets it true before it
    /// parses the response.
    /// </summary>
    private bool isPublishActionFlagChecked;
    /// <summary>
    /// True only when the last permissions response listed publish_actions with a granted status.
    /// </summary>
    private bool isPublishActionGiven;
    /// <summary>
    /// Set by readRequests, InviteFriends, InviteFriendsOld and the four Share methods. The
    /// free-coins and invite request methods do not set it, so their result handlers fire whatever
    /// Action was stored earlier.
    /// </summary>
    private Action activeCallback;
    /// <summary>
    /// Maps an app id to the player's user id inside that app. userIdsCallback fills it only for
    /// app ids that have an active cashout config, and a repeated app id overwrites the earlier
    /// user id.
    /// </summary>
    private Dictionary<string, string> appInstalledDict = new Dictionary<string, string>();
    /// <summary>
    /// The share methods pick one of these per share. UnityEngine.Random.Range with int arguments
    /// excludes the upper bound, so the index is 0, 1 or 2.
    /// </summary>
    private int[] bonusCoins = { 100, 150, 200 };
    /// <summary>
    /// Milliseconds: DateTime ticks are 100 ns, so dividing by 10000 gives ms. For example,
    /// 638000000000000000 ticks become 63800000000000. The same value is sent as the share id in
    /// the link and in the later backend report.
    /// </summary>
    private long shareTimeStamp;
    /// <summary>
    /// Bonus amount from the latest share. FBShareDialogCallback reports it, so overlapping shares
    /// report the newer value.
    /// </summary>
    private int bonus;
    /// <summary>
    /// Key of the picture picked from misteryGiftFeedPic for the latest share or invite. It is sent
    /// with the share report.
    /// </summary>
    private string share_vary;

    public NetworkServiceType GetNetworkType()
    {
        return NetworkServiceType.Facebook;
    }

    public bool IsUserLoggedIn()
    {
        return isUserLoggedIn;
    }

    public bool IsAppMetaReady()
    {
        return isAppMetaReady;
    }

    public bool IsFriendsDataReady()
    {
        return isFriendsDataReady;
    }

    public bool IsAllFriendsDataReady()
    {
        return isAllFriendsDataReady;
    }

    public bool IsRequestsDataReady()
    {
        return isRequestsDataReady;
    }

    /// <summary>
    /// Requests a square picture by passing size as both width and height.
    /// </summary>
    public string GetProfilePicURL(string uid, int size)
    {
        return FBUtil.GetPictureURL(uid, size, size, null);
    }

    /// <summary>
    /// Reads the current access token, so a token must exist when this is called.
    /// </summary>
    public string getUserId()
    {
        return AccessToken.CurrentAccessToken.UserId;
    }

    /// <summary>
    /// Clears the ready flag and queries the player's pending app requests. FBRequestsDataCallback
    /// rebuilds SESSION.requestsData from the response and then fires the stored callback.
    /// </summary>
    public void readRequests(Action callback = null)
    {
        App.log("===Read FB requests");
        this.isRequestsDataReady = false;
        var url = "/" + AccessToken.CurrentAccessToken.UserId + "/apprequests";
        FB.API(url, Facebook.Unity.HttpMethod.GET, this.FBRequestsDataCallback);
        this.activeCallback = callback;
    }

    /// <summary>
    /// The only path to FB.Init. When supportFB is off nothing is initialised and none of the login
    /// flow runs.
    /// </summary>
    public void StartService()
    {
        if (App.param.supportFB)
        {
            App.log("=++========StartFbManager==========");
            this.initFB();
        }
    }

    /// <summary>
    /// Uses the mobile-only SDK entry point FB.Mobile.
    /// </summary>
    public void refreshToken()
    {
        FB.Mobile.RefreshCurrentAccessToken();
    }

    public void Login()
    {
        this.LoginToFB();
    }

    public bool IsPublishActionFlagChecked()
    {
        return this.isPublishActionFlagChecked;
    }

    public bool IsPublishPermissionGiven()
    {
        return this.isPublishActionGiven;
    }

    /// <summary>
    /// Turns the friends into a list of their uids and hands it to the overload below.
    /// </summary>
    public void SendFreeCoinsBonusToFriends(List<FriendsData> friendsData, FacebookDelegate<IAppRequestResult> result)
    {
        var recipients = new List<string>();
        foreach (FriendsData friend in friendsData)
        {
            recipients.Add(friend.uid);
        }
        this.SendFreeCoinsBonusToFriends(recipients, result);
    }

    /// <summary>
    /// Stamps every listed uid with the current UTC time before the dialog opens, so the date is
    /// recorded even if the player cancels. The payload carries type sent_bonus plus the sender's
    /// uid and first name, which FBRequestsDataCallback reads back as type, uid and name on the
    /// receiving side.
    /// </summary>
    public void SendFreeCoinsBonusToFriends(List<string> uids, FacebookDelegate<IAppRequestResult> result)
    {
        App.log("Send to " + uids.Count);
        var data = "{\"type\":\"sent_bonus\",\"uid\":\"" + SESSION.uid + "\",\"name\":\"" + SESSION.first_name + "\"}";
        foreach (string uid in uids)
        {
            SESSION.sm.SetFreeCoinsBonusSendDateForUid(uid, DateTime.UtcNow);
        }
        // With a null result the default handler runs. It stamps the recipients again from the
        // returned to list and fires activeCallback.
        var callback = (result == null) ? this.appRequestCallbackSendFreeCoinsBonus : result;
        FB.AppRequest(
            message: App.text("sent_bonus_request_message"),
            to: uids,
            data: data,
            title: App.text("sent_bonus_request_title"),
            actionType: OGActionType.SEND,
            objectId: App.param.fbFreeCoinsBonusId,
            callback: callback
        );
    }

    /// <summary>
    /// No to list is given, so no recipients are known here and no dates are stamped up front. The
    /// default handler stamps them from the to list in the dialog's result.
    /// </summary>
    public void SendFreeCoinsBonusToFriends(FacebookDelegate<IAppRequestResult> result)
    {
        var data = "{\"type\":\"sent_bonus\",\"uid\":\"" + SESSION.uid + "\",\"name\":\"" + SESSION.first_name + "\"}";
        var callback = (result == null) ? this.appRequestCallbackSendFreeCoinsBonus : result;
        FB.AppRequest(
            message: App.text("sent_bonus_request_message"),
            actionType: OGActionType.SEND,
            objectId: App.param.fbFreeCoinsBonusId,
            data: data,
            title: App.text("sent_bonus_request_title"),
            callback: callback
        );
    }

    /// <summary>
    /// Routes to the IAppRequestResult overload with the sendBonus label, the only label that
    /// stamps send dates.
    /// </summary>
    void appRequestCallbackSendFreeCoinsBonus(IAppRequestResult result)
    {
        appRequestCallbackProcess("sendBonus", result);
    }

    /// <summary>
    /// Callers passing an IAppRequestResult bind to this overload. appRequestCallbackInvite passes
    /// a plain IResult and so reaches the overload further down, which only logs. A cancelled key
    /// in the raw result wins over a request key. Both are looked up in the parsed dictionary.
    /// </summary>
    void appRequestCallbackProcess(string type, IAppRequestResult result)
    {
        if (result != null)
        {
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            object obj;
            // Example: {"cancelled":true} only logs. {"request":"5","to":["11","12"]} with type
            // sendBonus stamps uids 11 and 12 and logs that the bonus went to 2 friends.
            if (dict.TryGetValue("cancelled", out obj))
            {
                App.log("Request cancelled");
            }
            else if (dict.TryGetValue("request", out obj))
            {
                App.log("Request sent");
                object toList;
                dict.TryGetValue("to", out toList);
                if (type == "sendBonus")
                {
                    // MiniJSON turns JSON arrays into List<object>, which is what this cast
                    // expects. Each entry becomes a uid string through ToString.
                    foreach (var u in (List<object>)toList)
                    {
                        SESSION.sm.SetFreeCoinsBonusSendDateForUid(u.ToString(), DateTime.UtcNow);
                    }
                    SESSION.communicationManager.Logger("Player sent free coins bonus to " + ((List<object>)toList).Count.ToString() + " friends");
                }
                else
                {
                    SESSION.communicationManager.Logger("Player sent " + type + " request  to " + ((List<object>)toList).Count.ToString() + " friends");
                }
            }
        }
        // Runs for a null, cancelled or sent result alike, so a stored callback always gets its
        // turn here.
        this.invokeActiveCallback();
    }

    /// <summary>
    /// These bodies are empty, so the calls return at once without sending any request.
    /// </summary>
    public void AskForLives(List<string> uids)
    {
    }

    public void AskForLives()
    {
    }

    /// <summary>
    /// The callback argument is not called here.
    /// </summary>
    public void SendLivesToFriends(List<RequestItem> items, Action callback)
    {
    }

    /// <summary>
    /// Both wrappers pass a label that no branch above checks for. They therefore only log the
    /// recipient count before firing activeCallback.
    /// </summary>
    void appRequestCallbackSendLive(IAppRequestResult result)
    {
        this.appRequestCallbackProcess("livePass", result);
    }

    void appRequestCallbackAskForLive(IAppRequestResult result)
    {
        this.appRequestCallbackProcess("askForLive", result);
    }

    /// <summary>
    /// One callback slot is shared by requests, invites and shares. It is cleared before it runs, so
    /// each callback fires at most once and one that it stores itself stays waiting, and the latest
    /// caller replaces any earlier one still waiting.
    /// </summary>
    void invokeActiveCallback()
    {
        if (this.activeCallback != null)
        {
            Action callback = this.activeCallback;
            this.activeCallback = null;
            callback();
        }
    }

    /// <summary>
    /// Sends a dailyBonus action to the backend. sendingBonusCallback records the bonus only if the
    /// reply reports success.
    /// </summary>
    public void SendDailyBonus()
    {
        App.log("Send Daily Bonus");
        var packData = new PostPackData();
        packData.actionId = "dailyBonus";
        packData.data = "{\"code\":\"true\"}";
        SESSION.backboneService.Send(packData, this.sendingBonusCallback);
        SESSION.communicationManager.Logger("+++ Player sent app_to_user notif to himself");
    }

    /// <summary>
    /// The response is decrypted only when ActionRequestEncrypted is on and the session is not an
    /// admin session. Otherwise it is parsed as it arrives.
    /// </summary>
    void sendingBonusCallback(string json)
    {
        if (App.param.ActionRequestEncrypted && !(SESSION.isAdmin))
        {
            json = SESSION.backboneService.DecryptResponse(json);
        }
        var dict = Json.Deserialize(json) as Dictionary<string, object>;
        // A reply that does not parse to an object, or has no dailyBonus key, is ignored silently.
        if (dict != null && dict.ContainsKey("dailyBonus"))
        {
            App.log("In is a bonus mass response");
            // The cast expects dailyBonus to hold a JSON object. Any other value type throws
            // InvalidCastException.
            var sendDict = (Dictionary<string, object>)dict["dailyBonus"];
            // Example: {"dailyBonus":{"success":1}} stores SESSION.bonusCode and the date. Only
            // the key's presence counts, not its value. The date here is local time, while the
            // free-coins send dates use UTC.
            if (sendDict.ContainsKey("success"))
            {
                App.log("success found");
                StorageManager.GetInstance().SetBonusId(SESSION.bonusCode);
                SESSION.sm.SetLastBonusDate(DateTime.Now);
            }
            else
            {
                App.log("no success found");
            }
        }
    }

    public void GetFriendsData()
    {
        this.GetFBFriendsDataAPI();
    }

    public void GetAllFriendsData()
    {
        this.GetInvitableFBFriendsDataAPI();
    }

    /// <summary>
    /// Stores the callback first, because inviteCallback fires the slot whatever the result. On
    /// platforms other than mobile the method only logs, and the callback stays waiting until
    /// another handler fires the slot.
    /// </summary>
    public void InviteFriends(Action callback)
    {
        this.activeCallback = callback;
        if (SESSION.isMobile)
        {
            // Picks a random feed picture as the invite preview and remembers its key in
            // share_vary, just as the share methods do.
            var key = GameUtils.RandomKeyInDictionary(App.param.misteryGiftFeedPic);
            this.share_vary = key;
            string linkURL = App.param.misteryGiftFeedPic[key];
            FB.Mobile.AppInvite(
                          new System.Uri("https://fb.me/YOUR_APP_LINK_ID"),
                          new System.Uri(linkURL),
                          callback: inviteCallback
                      );
        }
        else
        {
            App.log("show invite dialog here");
        }
    }

    void inviteCallback(IAppInviteResult result)
    {
        this.invokeActiveCallback();
    }

    /// <summary>
    /// Builds recipients from SESSION.friendsData only when the invitable list has finished
    /// loading. An empty result is turned into null before the dialog call.
    /// </summary>
    void InviteFriendsOld(Action callback)
    {
        App.log("show invite dialog here");
        this.activeCallback = callback;
        var recipients = new List<string>();
        if (this.isAllFriendsDataReady)
        {
            foreach (FriendsData friend in SESSION.friendsData)
            {
                recipients.Add(friend.uid);
            }
        }
        if (recipients.Count == 0)
        {
            recipients = null;
        }
        // Positional AppRequest call whose payload has type sent_invite. FBRequestsDataCallback
        // skips requests of that type, so invites never show up in requestsData.
        FB.AppRequest(App.text("sentinvite_request_message"), null, null, recipients, null, "{\"type\":\"sent_invite\",\"uid\":\"" + SESSION.uid + "\",\"name\":\"" + SESSION.first_name + "\"}", App.text("sentinvite_request_title"), this.appRequestCallbackInvite);
    }

    /// <summary>
    /// objectId is fixed at "0", and the callback slot is not set, so appRequestCallbackInvite
    /// fires whatever Action is waiting.
    /// </summary>
    public void SendInviteToFriends(List<string> uids)
    {
        App.log("Send invite to " + uids.Count);
        var data = "{\"type\":\"sent_invite\",\"uid\":\"" + SESSION.uid + "\",\"name\":\"" + SESSION.first_name + "\"}";
        FB.AppRequest(
            message: App.text("sentinvite_request_message"),
            to: uids,
            data: data,
            title: App.text("sentinvite_request_title"),
            actionType: OGActionType.SEND,
            objectId: "0",
            callback: appRequestCallbackInvite
        );
    }

    void appRequestCallbackInvite(IResult result)
    {
        appRequestCallbackProcess("invite", result);
    }

    /// <summary>
    /// Logs the raw result and the recipient count but stamps no dates. Like the overload above, it
    /// fires the callback slot in every case.
    /// </summary>
    void appRequestCallbackProcess(string type, IResult result)
    {
        App.log("Call appRequestCallbackProcess");
        if (result != null)
        {
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            App.log(result.RawResult);
            object obj;
            if (dict.TryGetValue("cancelled", out obj))
            {
                App.log("Request cancelled");
            }
            else if (dict.TryGetValue("request", out obj))
            {
                App.log("Request sent");
                object toList;
                dict.TryGetValue("to", out toList);
                SESSION.communicationManager.Logger("Player sent " + type + " request  to " + ((List<object>)toList).Count.ToString() + " friends");
            }
        }
        this.invokeActiveCallback();
    }

    void onFbLoginClicked()
    {
        App.log("=======onFbLoginClicked=========");
        this.LoginToFB();
    }

    /// <summary>
    /// The guard only works after FB.Init has completed, because the flag is set in
    /// onFBInitComplete.
    /// </summary>
    void initFB()
    {
        if (!this.isFBInitCompleted)
        {
            App.log("======= isFBInitCompleted is NOT true. Call Init and wait in onFBInitComplete =========");
            FB.Init(this.onFBInitComplete);
        }
        else
        {
            App.log("======= isFBInitCompleted =========");
        }
    }

    /// <summary>
    /// Clears the checked flag before the query so that callers can tell when a fresh answer has
    /// arrived.
    /// </summary>
    public void CheckUserPermissions()
    {
        this.isPublishActionFlagChecked = false;
        FB.API(AccessToken.CurrentAccessToken.UserId + "/permissions", Facebook.Unity.HttpMethod.GET, this.permissionsCallback);
    }

    /// <summary>
    /// Each entry in data holds a permission name and a status. Both tests use Contains, so a
    /// publish_actions entry with status declined leaves isPublishActionGiven false.
    /// </summary>
    void permissionsCallback(IGraphResult result)
    {
        this.isPublishActionFlagChecked = true;
        App.log("permissions result=" + result.RawResult);
        var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        var list = (IList<object>)dict["data"];
        // Reset before the loop so that a permission that has been withdrawn since the last check
        // turns the flag off.
        this.isPublishActionGiven = false;
        foreach (Dictionary<string, object> permission in list)
        {
            // Example:
            // [{"permission":"email","status":"granted"},{"permission":"publish_actions","status":"granted"}]
            // sets the flag on the second entry.
            if (permission["permission"].ToString().Contains("publish_actions") && permission["status"].ToString().Contains("granted"))
            {
                this.isPublishActionGiven = true;
            }
        }
        if (this.isPublishActionGiven)
        {
            App.log("checkUserPermissions: Already have publish_actions");
        }
        else
        {
            App.log("checkUserPermissions: no publish_actions");
        }
    }

    /// <summary>
    /// Asks for the player's ids across the apps of the same business. userIdsCallback handles the
    /// reply.
    /// </summary>
    public void CheckUserIds()
    {
        App.log("call CheckUserIds");
        FB.API(AccessToken.CurrentAccessToken.UserId + "/ids_for_business", Facebook.Unity.HttpMethod.GET, this.userIdsCallback);
    }

    /// <summary>
    /// Each entry pairs a user id with the app it belongs to. Only apps that have an active
    /// cashOutConfig entry are recorded, and each of them gets its own backend askForCashoutMeta
    /// request. Example: two entries of which one app is configured and active give one request and
    /// an installed-apps count of 1.
    /// </summary>
    void userIdsCallback(IGraphResult result)
    {
        var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        var list = (IList<object>)dict["data"];
        foreach (Dictionary<string, object> fbid in list)
        {
            var appDict = (Dictionary<string, object>)fbid["app"];
            var userid = fbid["id"].ToString();
            var appid = appDict["id"].ToString();
            var hasConfigFromBackbone = App.param.cashOutConfig.ContainsKey(appid) && App.param.cashOutConfig[appid].active;
            if (hasConfigFromBackbone)
            {
                this.appInstalledDict[appid] = userid;
                var packData = new PostPackData();
                packData.actionId = "askForCashoutMeta";
                packData.data = "{\"appid\":\"" + appid + "\",\"userid\":\"" + userid + "\"}";
                SESSION.backboneService.Send(packData, this.cashoutMetaCallback);
            }
        }
        // Set once the requests have been sent. The replies arrive later in cashoutMetaCallback,
        // one per app and in no guaranteed order.
        this.isAppMetaReady = true;
        SESSION.sm.SetInstalledAppsNum(this.appInstalledDict.Count);
    }

    /// <summary>
    /// Tries to decrypt the reply. If decryption throws, the raw text is parsed instead, so both
    /// encrypted and plain replies are accepted.
    /// </summary>
    void cashoutMetaCallback(string json)
    {
        try
        {
            json = SESSION.backboneService.DecryptResponse(json);
        }
        catch (Exception)
        {
        }
        var dict = Json.Deserialize(json) as Dictionary<string, object>;
        if (dict != null)
        {
            foreach (var entry in dict)
            {
                App.log("Backbone Respond with :" + entry.Key);
            }
        }
        var appId = string.Empty;
        if (dict != null)
        {
            if (dict.ContainsKey("appid"))
            {
                appId = (string)dict["appid"];
            }
            // pchips gives the target chip total. The difference from the current balance is
            // passed on, so a reply of 500 with 300 chips held passes 200, and one of 200 passes
            // -100. Zero or negative values are ignored.
            if (dict.ContainsKey("pchips"))
            {
                var extraChips = Convert.ToInt32(dict["pchips"]);
                if (extraChips > 0)
                {
                    var chips = SESSION.sm.GetChips();
                    SESSION.vi.UpdateChipsFromOutside(extraChips - chips);
                }
            }
            // Rebuilds the backbone_meta list of the config that the reply's appid names. A reply
            // that carries meta therefore needs an appid that exists in cashOutConfig, or the
            // dictionary indexer throws.
            if (dict.ContainsKey("meta"))
            {
                var metaList = (List<object>)dict["meta"];
                App.param.cashOutConfig[appId].backbone_meta.Clear();
                foreach (Dictionary<string, object> meta in metaList)
                {
                    var num = Convert.ToInt32(meta["num"]);
                    var price = Convert.ToInt32(meta["price"]);
                    var description = meta["description"].ToString();
                    var imageUrl = meta["imageUrl"].ToString();
                    var type = meta["type"].ToString();
                    var textAddon = meta["textAddon"].ToString();
                    // Every meta entry must have all six keys. num and price are converted to int,
                    // and the other fields to strings.
                    App.param.cashOutConfig[appId].backbone_meta.Add(new BackboneCashoutMeta()
                    { num = num, price = price, description = description, imageUrl = imageUrl, type = type, textAddon = textAddon });
                }
            }
        }
        else
        {
            // A reply that is not a JSON object, for example an array or text that fails to parse,
            // leaves dict null. It is logged as an error unless the text is exactly a newline
            // followed by [].
            if (json != "\n[]")
            {
                SESSION.communicationManager.Logger("Backbone responsed with invalid data", 2, "error", json);
            }
        }
    }

    /// <summary>
    /// True only for apps that userIdsCallback recorded, that is, apps with an active cashout
    /// config.
    /// </summary>
    public bool appInstalled(string appId)
    {
        return this.appInstalledDict.ContainsKey(appId);
    }

    public string getAppUserId(string appId)
    {
        if (this.appInstalled(appId))
        {
            return this.appInstalledDict[appId];
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// ActivateApp runs only on mobile. Application.ExternalCall passes the message to the
    /// JavaScript console of the hosting page.
    /// </summary>
    void onFBInitComplete()
    {
        if (SESSION.isMobile)
        {
            FB.ActivateApp();
        }

        Application.ExternalCall("console.log", "========= onFBInitComplete, AppId = " + Facebook.Unity.FB.AppId);
        App.log("========= onFBInitComplete, AppId = " + Facebook.Unity.FB.AppId);
        this.isFBInitCompleted = true;
        // If the SDK already holds a session, its user id is adopted and the same checks and
        // profile query run as after an explicit login.
        if (FB.IsLoggedIn)
        {
            SESSION.uid = AccessToken.CurrentAccessToken.UserId;
            this.isUserLoggedIn = true;
        }
        App.log("========= isUserLoggedIn =  " + this.isUserLoggedIn.ToString());

        if (this.isUserLoggedIn)
        {
            this.isUserLoggedIn = true;
            App.log("========= uid =  " + SESSION.uid);
            App.log("========= token received");
            App.log("========= permissions =  " + string.Join(",", AccessToken.CurrentAccessToken.Permissions.ToArray()));
            this.CheckUserPermissions();
            this.CheckUserIds();
            var query = "/" + AccessToken.CurrentAccessToken.UserId + "?fields=first_name,id";
            FB.API(query, Facebook.Unity.HttpMethod.GET, this.FBUserProfileCallback);
        }
        else if (SESSION.isFBCanvas && App.param.loginOnFBImplicitly)
        {
            this.LoginToFB();
        }
    }

    void LoginToFB()
    {
        App.log("======= LoginToFB =========");
        var perms = new List<string>();
        // The configured fbpermissions value goes in as the only element of the list.
        perms.Add(App.param.fbpermissions);
        FB.LogInWithReadPermissions(perms, this.onFBLogin);
    }

    public void loginWithPublishPermissions(FacebookDelegate<ILoginResult> authCallback)
    {
        var perms = new List<string>();
        perms.Add("publish_actions");
        FB.LogInWithPublishPermissions(perms, authCallback);
    }

    /// <summary>
    /// Success is judged by FB.IsLoggedIn, not by the content of the result. A cancelled or failed
    /// login only logs and leaves isUserLoggedIn unchanged.
    /// </summary>
    void onFBLogin(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            this.isUserLoggedIn = true;
            SESSION.uid = AccessToken.CurrentAccessToken.UserId;
            App.log("FB User id =" + AccessToken.CurrentAccessToken.UserId);
            this.CheckUserPermissions();
            this.CheckUserIds();
            var query = "/" + AccessToken.CurrentAccessToken.UserId + "?fields=first_name,id";
            FB.API(query, Facebook.Unity.HttpMethod.GET, this.FBUserProfileCallback);
        }
        else
        {
            App.log("User canceled login");
        }
    }

    /// <summary>
    /// After a successful profile reply it sets first_name and starts both friend queries. It then
    /// compares the stored uid with SESSION.uid, which was taken from the token before this query
    /// was sent.
    /// </summary>
    void FBUserProfileCallback(IGraphResult result)
    {
        App.log("Callback received...");
        if (result.Error != null && result.Error != string.Empty)
        {
            App.log("Result return error: " + result.ToString());
            App.log(result.RawResult);
            App.log(result.Error);
            SESSION.communicationManager.Logger("FBUserProfileCallback error. " + result.RawResult, 3, "error", result.Error);
        }
        else
        {
            App.log("raw: " + result.RawResult);
            IDictionary<string, object> profile = result.ResultDictionary;
            var old_id = SESSION.sm.GetStoredUid();
            var fbuid = profile["id"].ToString();
            App.log("fuid=" + fbuid);
            var first_name = profile["first_name"].ToString();
            SESSION.first_name = first_name;
            this.GetFriendsData();
            this.GetAllFriendsData();
            App.log("First Name=" + first_name + ", Stored name=" + SESSION.sm.GetStoredName());
            App.log("oid=" + old_id + ", SESSION.uid=" + SESSION.uid);
            // Example: a stored uid of "0" or the temp id with a new uid of 42 leads to
            // ReplacePlayer. A stored uid of 17 from another account leads to SwitchPlayers(data,
            // "17").
            if (old_id != SESSION.uid)
            {
                // The player data is packed before the stored uid and name are overwritten with
                // the profile's values.
                var data = SESSION.sm.packPlayerData();
                SESSION.sm.SetStoredUid(fbuid);
                var old_name = SESSION.sm.GetStoredName();
                SESSION.sm.SetStoredName(first_name);
                SESSION.first_name = first_name;
                if (old_id == "0" || old_id == SESSION.sm.GetTempId())
                {
                    SESSION.communicationManager.ReplacePlayer(data);
                }
                else
                {
                    App.log("Switch players");
                    SESSION.communicationManager.SwitchPlayers(data, old_id);
                }
            }
            // Writes the first name when a real uid is in the session but the stored uid is still
            // "0".
            if (SESSION.uid != "0" && SESSION.sm.GetStoredUid() == "0")
            {
                SESSION.sm.SetStoredName(SESSION.first_name);
            }
        }
    }

    /// <summary>
    /// Not logged in means no query and the flag stays false. Only one page of up to 1000 friends
    /// is read, and any paging in the response is not followed.
    /// </summary>
    void GetFBFriendsDataAPI()
    {
        this.isFriendsDataReady = false;
        if (FB.IsLoggedIn)
        {
            var query = "/" + AccessToken.CurrentAccessToken.UserId + "/friends?fields=first_name,id,picture.width(" + App.param.profilePictureSize + ").height(" + App.param.profilePictureSize + ")&limit=1000";
            FB.API(query, Facebook.Unity.HttpMethod.GET, this.FBFriendsDataCallback);
        }
    }

    void GetInvitableFBFriendsDataAPI()
    {
        this.isAllFriendsDataReady = false;
        if (FB.IsLoggedIn)
        {
            var query = "/" + AccessToken.CurrentAccessToken.UserId + "/invitable_friends?fields=first_name,id,picture.width(" + App.param.profilePictureSize + ").height(" + App.param.profilePictureSize + ")&limit=1000";
            FB.API(query, Facebook.Unity.HttpMethod.GET, this.FBInvitableFriendsDataCallback);
        }
    }

    /// <summary>
    /// Replaces SESSION.friendsData with a new list in which every entry is marked as a player.
    /// Entries that FBUserInfoCallback added earlier are lost on each reload.
    /// </summary>
    void FBFriendsDataCallback(IGraphResult result)
    {
        if (result.Error != null && result.Error != string.Empty)
        {
            App.log("Result return error: " + result.ToString());
            App.log(result.RawResult);
            App.log(result.Error);
            SESSION.communicationManager.Logger("FBFriendsDataCallback. " + result.RawResult, 3, "error", result.Error);
            return;
        }
        var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        var list = (IList<object>)dict["data"];
        App.log("friends with app:" + list.Count<object>());
        SESSION.friendsData = new List<FriendsData>();
        foreach (Dictionary<string, object> friend in list)
        {
            SESSION.friendsData.Add(new FriendsData
            {
                first_name = friend["first_name"].ToString(),
                isPlayer = true,
                uid = friend["id"].ToString(),
                picture_url = FBUtil.DeserializePictureURLObject(friend["picture"])
            });
        }
        this.isFriendsDataReady = true;
    }

    /// <summary>
    /// Fills two separate lists with equal but distinct FriendsData objects, so changing an entry
    /// in one list does not change the other.
    /// </summary>
    void FBInvitableFriendsDataCallback(IGraphResult result)
    {
        if (result.Error != null && result.Error != string.Empty)
        {
            App.log("Result return error: " + result.ToString());
            App.log(result.RawResult);
            App.log(result.Error);
            SESSION.communicationManager.Logger("FBInvitableFriendsDataCallback. " + result.RawResult, 3, "error", result.Error);
            return;
        }
        SESSION.InvitableFriendsData = new List<FriendsData>();
        SESSION.AllFriendsData = new List<FriendsData>();
        double outOfRes;
        var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        var list = (IList<object>)dict["data"];
        App.log("invitable friends:" + list.Count<object>());
        foreach (Dictionary<string, object> friend in list)
        {
            SESSION.AllFriendsData.Add(new FriendsData
            {
                first_name = friend["first_name"].ToString(),
                isPlayer = double.TryParse(friend["id"].ToString(), out outOfRes),
                uid = friend["id"].ToString(),
                picture_url = FBUtil.DeserializePictureURLObject(friend["picture"])
            });
            SESSION.InvitableFriendsData.Add(new FriendsData
            {
                first_name = friend["first_name"].ToString(),
                isPlayer = double.TryParse(friend["id"].ToString(), out outOfRes),
                uid = friend["id"].ToString(),
                picture_url = FBUtil.DeserializePictureURLObject(friend["picture"])
            });
        }
        this.isAllFriendsDataReady = true;
    }

    /// <summary>
    /// Rebuilds requestsData. An error reply returns early, leaving the ready flag false and the
    /// callback slot filled.
    /// </summary>
    void FBRequestsDataCallback(IGraphResult result)
    {
        if (result.Error != null && result.Error != string.Empty)
        {
            SESSION.communicationManager.Logger("FBRequestsDataCallback. " + result.RawResult, 3, "error", result.Error);
            return;
        }
        SESSION.requestsData = new List<RequestItem>();
        var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        var list = (List<object>)dict["data"];
        App.log("FBRequestsDataCallback: Number of app requests: " + list.Count);

        // Per request: dailyBonus is recorded and deleted; a repeated request id, or a second
        // request with the same sender and type, is deleted; sent_invite is skipped without being
        // deleted; anything else is kept. Example: two sent_bonus requests from uid 9 keep the
        // first and delete the second.
        foreach (Dictionary<string, object> item in list)
        {
            var reqid = (string)item["id"];
            var rawdata = Json.Deserialize((string)item["data"]) as Dictionary<string, object>;
            // Requests whose data field does not parse to a JSON object are skipped and left on
            // the server.
            if (rawdata == null)
            {
                continue;
            }
            var type = string.Empty;
            var uid = string.Empty;
            var name = string.Empty;
            object objtype = null;
            object objuid = null;
            object objname = null;
            if (rawdata.TryGetValue("type", out objtype)) type = (string)objtype;
            if (rawdata.TryGetValue("uid", out objuid)) uid = (string)objuid;
            if (rawdata.TryGetValue("name", out objname)) name = (string)objname;
            if (type == "dailyBonus")
            {
                SESSION.sm.SetBonusId("collectDailyBonus");
                App.log("User to collect dailyBonus");
                this.deleteRequest(reqid);
                continue;
            }
            if (SESSION.requestsData.Find(x => x.reqid == reqid) != null)
            {
                this.deleteRequest(reqid);
                continue;
            }
            if (SESSION.requestsData.Find(x => x.uid == uid && x.type == type) != null)
            {
                this.deleteRequest(reqid);
                continue;
            }
            if (type == "sent_invite")
            {
                continue;
            }
            SESSION.requestsData.Add(new RequestItem { reqid = reqid, uid = uid, name = name, type = type });
            // Senders who are not in friendsData get a profile lookup. FBUserInfoCallback adds
            // them later, so they appear some time after isRequestsDataReady becomes true.
            var potentialFriend = SESSION.friendsData.Find(x => x.uid == uid);
            if (potentialFriend == null)
            {
                var query = "/" + uid + "?fields=first_name,id,picture.width(" + App.param.profilePictureSize + ")";
                FB.API(query, Facebook.Unity.HttpMethod.GET, this.FBUserInfoCallback);
            }
        }
        this.isRequestsDataReady = true;
        this.invokeActiveCallback();
    }

    /// <summary>
    /// Adds the sender only if no entry with that uid exists yet. One sender with requests of
    /// different types triggers several lookups, and this check keeps the list from holding
    /// duplicates.
    /// </summary>
    void FBUserInfoCallback(IGraphResult result)
    {
        if (result.Error != null && result.Error != string.Empty)
        {
            App.log("Result return error: " + result.ToString());
            App.log(result.RawResult);
            App.log(result.Error);
            SESSION.communicationManager.Logger("FBUserInfoCallback. " + result.RawResult, 3, "error", result.Error);
            return;
        }
        var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
        if (dict != null)
        {
            var uid = dict["id"].ToString();
            var next = SESSION.friendsData.Find(x => x.uid == uid);
            if (next == null)
            {
                SESSION.friendsData.Add(new FriendsData
                {
                    first_name = dict["first_name"].ToString(),
                    isPlayer = true,
                    uid = dict["id"].ToString(),
                    picture_url = FBUtil.DeserializePictureURLObject(dict["picture"])
                });
            }
        }
    }

    public void OpenUserProfilePage(string uid)
    {
    }

    /// <summary>
    /// Records the feed date and fills the callback slot, then builds a link that carries the
    /// timestamp and an encrypted payload with that timestamp and a random bonus. It picks a random
    /// picture, fills the localized title and description with the player's name and level, and
    /// opens the share dialog. FBShareDialogCallback reports the stored timestamp, bonus and
    /// picture key to the backend.
    /// </summary>
    public void ShareLevelResults(int level, Action callback)
    {
        SESSION.sm.SetLastFeedSentDate(DateTime.Now);
        this.activeCallback = callback;
        this.shareTimeStamp = DateTime.Now.Ticks / 10000L;
        var link = App.text("share_dialog_results_link") + "&ts=" + this.shareTimeStamp.ToString();
        var timeStamp = this.shareTimeStamp.ToString();
        this.bonus = this.bonusCoins[UnityEngine.Random.Range(0, this.bonusCoins.Length)];
        var clickData = "{\"shareDialogClicked\":{\"id\":\"" + timeStamp + "\",\"coins\":\"" + this.bonus.ToString() + "\"}}";
        link = link + "&data=" + SESSION.backboneService.EncryptResponse(clickData);
        var key = GameUtils.RandomKeyInDictionary(App.param.misteryGiftFeedPic);
        this.share_vary = key;
        var pictureURL = App.param.misteryGiftFeedPic[key];
        // Falls back to the stored name when the session has no first name yet, for example before
        // the profile reply arrives.
        var name = string.IsNullOrEmpty(SESSION.first_name) ? SESSION.sm.GetStoredName() : SESSION.first_name;
        var titleParams = new Dictionary<string, string>();
        titleParams.Add("name", name);
        var title = App.text("share_dialog_results_title", titleParams);
        var descriptionParams = new Dictionary<string, string>();
        descriptionParams.Add("name", name);
        descriptionParams.Add("level", level.ToString());
        var description = App.text("share_dialog_results_description", descriptionParams);
        FB.ShareLink(new System.Uri(link), title, description, new System.Uri(pictureURL), this.FBShareDialogCallback);
    }

    /// <summary>
    /// Same steps as ShareLevelResults with the bigwin texts. The description gets only the name.
    /// </summary>
    public void ShareBigWin(Action callback)
    {
        SESSION.sm.SetLastFeedSentDate(DateTime.Now);
        this.activeCallback = callback;
        this.shareTimeStamp = DateTime.Now.Ticks / 10000L;
        var link = App.text("share_dialog_bigwin_link") + "&ts=" + this.shareTimeStamp.ToString();
        var timeStamp = this.shareTimeStamp.ToString();
        this.bonus = this.bonusCoins[UnityEngine.Random.Range(0, this.bonusCoins.Length)];
        var clickData = "{\"shareDialogClicked\":{\"id\":\"" + timeStamp + "\",\"coins\":\"" + this.bonus.ToString() + "\"}}";
        link = link + "&data=" + SESSION.backboneService.EncryptResponse(clickData);
        var key = GameUtils.RandomKeyInDictionary(App.param.misteryGiftFeedPic);
        var pictureURL = App.param.misteryGiftFeedPic[key];
        this.share_vary = key;
        var name = string.IsNullOrEmpty(SESSION.first_name) ? SESSION.sm.GetStoredName() : SESSION.first_name;
        var titleParams = new Dictionary<string, string>();
        titleParams.Add("name", name);
        var title = App.text("share_dialog_bigwin_title", titleParams);
        var descriptionParams = new Dictionary<string, string>();
        descriptionParams.Add("name", name);
        var description = App.text("share_dialog_bigwin_description", descriptionParams);
        FB.ShareLink(new System.Uri(link), title, description, new System.Uri(pictureURL), this.FBShareDialogCallback);
    }

    /// <summary>
    /// Same steps as ShareLevelResults with the freespin texts. The description gets only the name.
    /// </summary>
    public void ShareFreeSpin(Action callback)
    {
        SESSION.sm.SetLastFeedSentDate(DateTime.Now);
        this.activeCallback = callback;
        this.shareTimeStamp = DateTime.Now.Ticks / 10000L;
        var link = App.text("share_dialog_freespin_link") + "&ts=" + this.shareTimeStamp.ToString();
        var timeStamp = this.shareTimeStamp.ToString();
        this.bonus = this.bonusCoins[UnityEngine.Random.Range(0, this.bonusCoins.Length)];
        var clickData = "{\"shareDialogClicked\":{\"id\":\"" + timeStamp + "\",\"coins\":\"" + this.bonus.ToString() + "\"}}";
        link = link + "&data=" + SESSION.backboneService.EncryptResponse(clickData);
        var key = GameUtils.RandomKeyInDictionary(App.param.misteryGiftFeedPic);
        var pictureURL = App.param.misteryGiftFeedPic[key];
        this.share_vary = key;
        var name = string.IsNullOrEmpty(SESSION.first_name) ? SESSION.sm.GetStoredName() : SESSION.first_name;
        var titleParams = new Dictionary<string, string>();
        titleParams.Add("name", name);
        var title = App.text("share_dialog_freespin_title", titleParams);
        var descriptionParams = new Dictionary<string, string>();
        descriptionParams.Add("name", name);
        var description = App.text("share_dialog_freespin_description", descriptionParams);
        FB.ShareLink(new System.Uri(link), title, description, new System.Uri(pictureURL), this.FBShareDialogCallback);
    }

    /// <summary>
    /// Same steps as ShareLevelResults with the tournament texts. The description gets the name and
    /// the finishing place.
    /// </summary>
    public void ShareTournamentResults(int place, Action callback)
    {
        SESSION.sm.SetLastFeedSentDate(DateTime.Now);
        this.activeCallback = callback;
        this.shareTimeStamp = DateTime.Now.Ticks / 10000L;
        var link = App.text("share_dialog_tournament_link") + "&ts=" + this.shareTimeStamp.ToString();
        var timeStamp = this.shareTimeStamp.ToString();
        this.bonus = this.bonusCoins[UnityEngine.Random.Range(0, this.bonusCoins.Length)];
        var clickData = "{\"shareDialogClicked\":{\"id\":\"" + timeStamp + "\",\"coins\":\"" + this.bonus.ToString() + "\"}}";
        link = link + "&data=" + SESSION.backboneService.EncryptResponse(clickData);
        var key = GameUtils.RandomKeyInDictionary(App.param.misteryGiftFeedPic);
        var pictureURL = App.param.misteryGiftFeedPic[key];
        this.share_vary = key;
        var name = string.IsNullOrEmpty(SESSION.first_name) ? SESSION.sm.GetStoredName() : SESSION.first_name;
        var titleParams = new Dictionary<string, string>();
        titleParams.Add("name", name);
        var title = App.text("share_dialog_tournament_title", titleParams);
        var descriptionParams = new Dictionary<string, string>();
        descriptionParams.Add("name", name);
        descriptionParams.Add("place", place.ToString());
        var description = App.text("share_dialog_tournament_description", descriptionParams);
        FB.ShareLink(new System.Uri(link), title, description, new System.Uri(pictureURL), this.FBShareDialogCallback);
    }

    public void ShareDialog(string shareLink, string shareTitle, string shareDescription, string shareImage, FacebookDelegate<IShareResult> callback)
    {
    }

    /// <summary>
    /// Reads the current token string, so a session must exist.
    /// </summary>
    public string getAuthToken()
    {
        return AccessToken.CurrentAccessToken.TokenString;
    }

    public string getUserName()
    {
        return SESSION.first_name;
    }

    /// <summary>
    /// Sends a DELETE for the request id without a callback, so a failed delete is not seen here.
    /// </summary>
    public void deleteRequest(string reqid)
    {
        FB.API("/" + reqid, Facebook.Unity.HttpMethod.DELETE);
    }

    /// <summary>
    /// Sorts the result into error, cancelled, non-empty or empty. A non-empty reply counts as a
    /// post when it has a PostId or its raw text contains posted. Only then is a shareDialog action
    /// sent to the backend, with the fields saved by the latest share call. The callback slot is
    /// fired in every branch.
    /// </summary>
    void FBShareDialogCallback(IShareResult result)
    {
        App.log("FBShareDialogCallback: raw result=" + result.RawResult);
        if (result == null)
        {
            App.log("FBShareDialogCallback, Null response");
        }
        if (!String.IsNullOrEmpty(result.Error))
        {
            App.log("FBShareDialogCallback, Error Response:" + result.Error);
        }
        else if (result.Cancelled)
        {
            App.log("FBShareDialogCallback, Cancelled Response:" + result.RawResult);
        }
        else if (!String.IsNullOrEmpty(result.RawResult))
        {
            App.log("FBShareDialogCallback,  Success Response:" + result.RawResult);
            App.log("FBShareDialogCallback, result.PostId=" + result.PostId);
            string postId = result.PostId;
            if (!String.IsNullOrEmpty(postId) || result.RawResult.Contains("posted"))
            {
                SESSION.communicationManager.Logger("==== published feed success");

                var packData = new PostPackData();
                packData.actionId = "shareDialog";
                packData.data = "{\"id\":\"" + shareTimeStamp + "\",\"post_id\":\"" + postId + "\",\"share_vary\":\"" + this.share_vary + "\",\"coins\":\"" + this.bonus.ToString() + "\"}";
                SESSION.backboneService.Send(packData, backboneCallback);

            }
            else
            {
                App.log("FBShareDialogCallback, Cancelled Response:" + result.RawResult);
                SESSION.communicationManager.Logger("==== published feed cancelled");
            }
        }
        else
        {
            App.log("FBShareDialogCallback,  Empty Response:" + result.RawResult);
        }
        this.invokeActiveCallback();
    }

    /// <summary>
    /// Requests publish_actions. HandleLoginResultCallback then checks the token's permission list.
    /// </summary>
    public void AskForPermission()
    {
        loginWithPublishPermissions(HandleLoginResultCallback);
    }

    /// <summary>
    /// Judges the outcome from the permissions on the current token, not from the login result.
    /// When granted it calls the parameterless PublishAction, whose body is empty.
    /// </summary>
    void HandleLoginResultCallback(ILoginResult result)
    {
        App.log("result=" + result.RawResult);
        if (AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
        {
            App.log("AskForPermission, permission given");
            SESSION.communicationManager.Logger("==== publish_actions is given");
            this.PublishAction();
        }
        else
        {
            App.log("AskForPermission, permission refused");
        }
    }

    public void PublishAction()
    {
    }

    /// <summary>
    /// Posts a custom action for the current user, with data appended to the record URL exactly as
    /// given and fb:explicitly_shared set to true.
    /// </summary>
    public void PublishAction(string data, FacebookDelegate<IGraphResult> callback)
    {
        Dictionary<string, string> parametrs = new Dictionary<string, string>
            {{"record", "https://apps.facebook.com/sprunner/record.php?data="+data},
                {"fb:explicitly_shared", "true"}};
        FB.API(this.getUserId() + "/sprunner:set", Facebook.Unity.HttpMethod.POST, callback, parametrs);
    }

    /// <summary>
    /// Sorts the result like FBShareDialogCallback but takes the post id from the id key of the
    /// parsed reply. Its backend report has only the stored timestamp and that id, without the
    /// picture key or bonus.
    /// </summary>
    protected void PublishActionResult(IResult result)
    {
        App.log("result=" + result.ToString());
        var res = string.Empty;
        if (result == null)
        {
            res = "Null Response\n";
        }
        else if (!String.IsNullOrEmpty(result.Error))
        {
            res = "Error Response:\n" + result.Error;
            App.log(res);
        }
        else if (result.Cancelled)
        {
            res = "Cancelled Response:\n" + result.RawResult;
            App.log(res);
        }
        else if (!String.IsNullOrEmpty(result.RawResult))
        {
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            object obj;
            var post_id = string.Empty;
            if (dict.TryGetValue("id", out obj))
            {
                post_id = obj.ToString();
            }
            if (!String.IsNullOrEmpty(post_id))
            {
                res = "Success Response:\n" + result.RawResult;
                App.log(res);

                var packData = new PostPackData();
                packData.actionId = "shareDialog";
                packData.data = "{\"id\":\"" + shareTimeStamp + "\",\"post_id\":\"" + post_id + "\"}";
                SESSION.backboneService.Send(packData, backboneCallback);
            }
            else
            {
                res = "Failed Response:\n" + result.RawResult;
                App.log(res);
            }
        }
        else
        {
            res = "Empty Response\n";
            App.log(res);
        }
    }

    /// <summary>
    /// Empty, so replies to the shareDialog backend actions are discarded.
    /// </summary>
    protected void backboneCallback(string json)
    {
    }

}
