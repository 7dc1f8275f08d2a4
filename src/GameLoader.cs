using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using LitJson;

public class GameLoader : MonoBehaviour
{
    public SlotSettings gameSettings;

    // static variable to attache the GameLoader object.
    // this object spans across scene transitions.
    // (i.e. scene is re-loaded)
    public static GameLoader THIS = null;

    void Awake()
    {
        // Only the first loader survives scene loads; later copies are destroyed in OnEnable
        // before they take over THIS.
        if (THIS == null)
        {
            DontDestroyOnLoad(gameObject);   // survive through scene transition
        }
    }

    // Use this for initialization 
    void OnEnable()
    {
        // check if already assigned
        if (THIS != null)
        {
            // other GameManager object found in this scene
            // destroy current one
            Destroy(gameObject);
        }
        else
        {
            THIS = this;

            // Storage must be assigned before initGameForTheFirstTime, which reads and writes
            // through SESSION.sm.
            SESSION.sm = StorageManager.GetInstance();
            SESSION.sm.SetUnusedGemDialogFlag(false);

            // Set default game settings in case of no ref in inspector
            if (gameSettings == null)
            {
                App.logError("gameSettings is NOT set on GameLoager!");
                gameSettings = Resources.Load("GameSettings") as SlotSettings;
            }
            // App.param is read later by onAppMetaReady for the cash-out period, so it must be set
            // even when the inspector reference is missing.
            App.param = gameSettings;

            // NOT to sleep, NEVER!!!
            Screen.sleepTimeout = NeverSleepTimeout;

            initGameForTheFirstTime();
        }
    }

    void OnActivated()
    {
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(networkServiceStart());
    }

    void OnApplicationQuit()
    {
        // Pushes valuables to the server when the app quits.
        SESSION.communicationManager.UpdateBBWithValuables();
    }

    void getInitConfig(string data) {
        SESSION.isAdmin = false;

        SESSION.communicationManager.backboneResponse(data);
        SESSION.communicationManager.PlayerStartsSlot();
    }

    void getProtocol(string host) {
        App.log("GameLoader: host for protocol=" + host);
        // Any host without "https" falls back to plain http; otherwise SESSION.protocol keeps its
        // existing value.
        if (!host.Contains("https"))
        {
            //EditorDebug : made easier in local development
            SESSION.protocol =  "http://";
        }
    }

    void getHost(string host){
        App.log("GameLoader: host=" + host);
        // Order matters: checks use Contains, so the first matching substring decides the portal
        // flags. An unknown host leaves the flags unchanged and is only logged.
        if (host.Contains("facebook.com"))
        {
            SESSION.isKongregate = false;
            SESSION.isFBCanvas = true;
        }
        else if (host.Contains("kongregate")) {
            SESSION.isKongregate = true;
            SESSION.isFBCanvas = false;
        }
        else if (host.Contains("quatavan"))
        {
            SESSION.isKongregate = false;
            SESSION.isFBCanvas = true;
        }
        else
        {
            App.log("Unathorized host, need to kill the game");
        }
        // Kept in a static field so the value outlives scene reloads along with THIS.
        host_service = host;
    }

    private IEnumerator networkServiceStart()
    {
        SESSION.NetworkService = new FBService();
        App.log("Starting Network Service: " + SESSION.NetworkService.GetNetworkType());

        SESSION.NetworkService.StartService();

        //timer in order to update fb token  
        if (SESSION.isMobile) StartCoroutine("refreshToken");

        if (SESSION.NetworkService != null)
        {
            // Polls every half second until metadata is ready; there is no timeout, so this waits
            // forever if it never becomes ready.
            while (!SESSION.NetworkService.IsAppMetaReady())
            {
                yield return new WaitForSeconds(.50f);
            }

            //ensure admin string is established in App
            yield return new WaitForSeconds(1.0f);
            onAppMetaReady();
        }
        yield return null;
    }

    /// <summary>
    /// Shows the cash-out dialog only with at least one installed app, at least 25000 chips, and
    /// once timeCashoutPeriod seconds have passed since the last cash-out.
    /// </summary>
    private void onAppMetaReady()
    {
        if (SESSION.sm.GetInstalledAppsNum() == 0)
            return;

        if (SESSION.sm.GetChips() >= 25000)
        {
            if (SESSION.sm.GetLastCashoutDate().AddSeconds(App.param.timeCashoutPeriod) < DateTime.Now)
                DialogSupervisor.THIS.ShowDialog("CashOut", null);
        }
    }

    IEnumerator refreshToken()
    {
        while (true)
        {
            yield return new WaitForSeconds(900); // 15 minutes
            SESSION.NetworkService.refreshToken();
        }
    }

    private void initGameForTheFirstTime()
    {
        // Check if this is the first time to play for this account
        if (string.IsNullOrEmpty(SESSION.sm.GetTempId()))
        {
            SESSION.sm.SetSoundVolume(1.0f); // set default sound as max
            SESSION.sm.SetFeedInterval(1);
            SESSION.sm.SetChips(10000); // set first time user chips as 10000

            //---- Determine user id prefix --
            string aid = null;
            aid = "A";
            aid = aid == null ? "U" : aid; // U - undefined (when running under Unity debugger
            // The prefix is the letter plus a UTC timestamp down to tenths of a second, e.g.
            // "A202401011230451"; "E" would give "E0" instead.
            string userIdPrefix = (aid == "E") ? aid + "0" : aid + DateTime.UtcNow.ToString("yyyyMMddHHmmssf");

            StorageManager.GetInstance().SetTempId(userIdPrefix);
            App.log("Set temporary id to " + userIdPrefix);
        }
    }

    
    // ---- shared strings across GameLoader scene transitions ---
    private static string host_service;


    private const int NeverSleepTimeout = -1;
}
