/*
 * Runs the tournament panel as a stage machine fed by server replies. A watcher coroutine reacts
 * to each stage change by switching panels and starting that stage's work. Update counts down the
 * wait and finish clocks and moves the stage on at zero. The two Unpack methods parse server
 * dictionaries into TourData or TournamentResult and advance the stage themselves, so stage is
 * state shared by all of these, and only the watcher acts on its changes.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Parsed tournament snapshot filled by UnpackTournamentData; timeleft is used as seconds, lead
/// feeds the lead table and list feeds the main table.
/// </summary>
class TourData {
	public string tf;
	public int timeleft;
	public int section;
	public int total;
	public int fund;
	public List<TourPlayer> lead;
	public List<TourPlayer> list;
}

class TourPlayer {
	public string uid;
	public int score;
	public int place;
	public string fn;
	public int prize;
	public int gold;
	public int silver;
}


/// <summary>
/// Final standings of a finished tournament; the prize fields are computed locally from fund, total
/// and place, not read from the reply.
/// </summary>
class TournamentResult {
	public string tf;
    public int section;
    public int fund;
    public int total;
    public int place;
    public int prize;

	public List<TourPlayer> lead = new List<TourPlayer> ();
}


public class TournamentSupervisor : MonoBehaviour {

	TournamentStage stage;
	LeadTableMode tableMode;
	/// <summary>
	/// DateTime.MaxValue marks each of these three times as not set, and Update skips that
	/// countdown or the periodic refresh while its time is MaxValue.
	/// </summary>
	public DateTime finishTime = DateTime.MaxValue;
    public DateTime waitUntilTime = DateTime.MaxValue;
    public DateTime nextUpdate = DateTime.MaxValue;
    /// <summary>
    /// Seconds of remaining time below which a newly seen tournament is not joined but waited out.
    /// </summary>
    public int joinCutOff = 700;
    public double updatePeriod = 10;
 
    TourData td = new TourData();

    public static TournamentSupervisor THIS = null;

	public Text clock;
	public Text waitClock;

	[SerializeField] GameObject inprogressPanel;
	[SerializeField] GameObject awaitingPanel;
	[SerializeField] GameObject waitingForResultPanel;
	[SerializeField] GameObject payoutTablePanel;
	[SerializeField] GameObject resultPanel;
	[SerializeField] GameObject leadList;
	[SerializeField] GameObject mainList;
	[SerializeField] GameObject winList;

	//win panel
	[SerializeField] Text winTotalPlayersLabel;
	[SerializeField] Text winTotalPlayersIPLabel;
	[SerializeField] Text winTopPlayersLabel;
	[SerializeField] Text winTopPlayersIPLabel;
	[SerializeField] Text poolsizeIPLabel;
    [SerializeField] RawImage winOwnPic;
    [SerializeField] Text winOwnPlace;
	[SerializeField] Text winOwnPrice;
	
	//InProgress

	public GameObject MainShildPrefab;
	public GameObject LeadShildPrefab;
	public GameObject WinShildPrefab;
	public Transform mainlistRoot;
	public Transform leadlistRoot;
	public Transform winlistRoot;


	//inner fields
	TournamentResult tourResult;

	List<TourShildManager> mainShilds;
	List<TourShildManager> leadShilds;
	List<WinShildManager> winShilds;



	// Use this for initialization
	void Awake () {
		THIS = this;
	}

	void Start()
	{
		InitShildPanels();
		StartCoroutine ("stageChangeWatcher");
	}

	/// <summary>
	/// Last clock value written, so that the label text is rebuilt only when the seconds value
	/// changes.
	/// </summary>
	double prevSecs = 0;

	// Update is called once per frame
	void Update () 
	{
		// Awaiting counts down to waitUntilTime and then returns to init, so the watcher asks for
		// a new list.
		if (stage == TournamentStage.awaiting)
		{
			if (waitUntilTime != DateTime.MaxValue)
			{
				TimeSpan diff = waitUntilTime - DateTime.Now;

				var secs = diff.TotalSeconds;

				if (prevSecs != secs) 
				{
					prevSecs=secs;
					waitClock.text = GameUtils.getClockString(secs);
				}

				if (secs <= 0)
				{
					// Cleared so the next wait is timed only once the watcher sets it anew.
					waitUntilTime = DateTime.MaxValue;
					stage = TournamentStage.init;
				}
			}
		} else
		if (stage == TournamentStage.inProgress)
		{
			if (finishTime != DateTime.MaxValue)
			{			
				TimeSpan diff = finishTime - DateTime.Now;
				var secs = diff.TotalSeconds;

				if (prevSecs != secs) 
				{
					prevSecs=secs;
					clock.text = GameUtils.getClockString(secs);
				}

				if (secs <= 0)
				{
					// Cleared so the next tournament is timed only once the watcher sets it anew.
					finishTime = DateTime.MaxValue;
					// Only a player who scored in the last list received waits for results;
					// everyone else goes back to init and requests the next list.
					if (isPlayerActiveInTournament()) {
						stage = TournamentStage.waitingForResult;
					} else {
						stage = TournamentStage.init;
					}
				}
			}
		}

		// nextUpdate starts at MaxValue, so no periodic request is made until
		// UpdateTournamentContent sets it for the first time.
		if (DateTime.Now > nextUpdate && stage == TournamentStage.inProgress)
		{
			nextUpdate = DateTime.Now.AddSeconds(updatePeriod);
			SESSION.communicationManager.RequestTournamentList ();
		}
	}

	bool isPlayerActiveInTournament()
	{
		// td.list stays null until the first successful unpack that has meta, and a null list
		// counts as not active.
		if (td.list != null) {
			foreach (var player in td.list) {
				if (player.uid== SESSION.sm.GetStoredUid() && player.score > 0)
					return true;
			}
		}

		return false;
	}

	public void buttonClicked(string type) 
	{
		switch (type) 
		{

			case "listToogle":
				// Toggling the table mode redraws at once, because the watcher only redraws when
				// the stage changes.
				tableMode = (tableMode == LeadTableMode.list) ? LeadTableMode.lead : LeadTableMode.list;
				showStagePanel();
				break;

			case "nextTournament":
				stage = TournamentStage.init;
				break;
		}
	}

	#region inprogress

	IEnumerator stageChangeWatcher() 
	{
        stage = TournamentStage.init;//надо пропустить первоначальное выставление стадии, чтобы запустить инит только по его измению. 


		while (true) {

			//normal check
			if (prevStage != stage) 
			{
				// Each stage is acted on once per change, and every change resets the table mode
				// to the list view.
				prevStage = stage;
				tableMode = LeadTableMode.list;
				showStagePanel();

				switch (stage) {
					case TournamentStage.init:

						// In init only a list request is made; UpdateTournamentContent then
						// chooses the next stage from td.
						SESSION.communicationManager.RequestTournamentList();
					
						break;
					case TournamentStage.inProgress:

						finishTime = DateTime.Now.AddSeconds(td.timeleft);
						stage = TournamentStage.inProgress;
						// Storing tf marks this tournament as joined, so a later list with the
						// same tf goes to inProgress regardless of the cut-off.
						SESSION.sm.SetTournamentTF(td.tf);

						break;
	
					case TournamentStage.awaiting:
						waitUntilTime = DateTime.Now.AddSeconds(td.timeleft);
						break;
					
					case TournamentStage.waitingForResult:
						// Waits a random 0.1 to 0.5 seconds before asking.
						Invoke("AskForTournamentResult", UnityEngine.Random.Range(0.1f,0.5f));
						break;
					
					case TournamentStage.completed:
						// UnpackTournamentResult fills tourResult before it sets this stage.
						refreshWinTable();
						break;

			}
		}

			yield return null;
		}
	}

	/// <summary>
	/// Asks for the result of the tournament whose tf was stored on joining; UnpackTournamentResult
	/// also reschedules this while the result is pending.
	/// </summary>
	void AskForTournamentResult()
    {
        SESSION.communicationManager.RequestTournamentResult (SESSION.sm.GetTournamentTF());
    }




    void UpdateTournamentContent()
	{
        nextUpdate = DateTime.Now.AddSeconds(updatePeriod);


        // Lists that arrive in these stages are stored in td but change nothing on screen.
        if (stage == TournamentStage.completed || stage == TournamentStage.waitingForResult || stage == TournamentStage.awaiting)
            return;
        if (stage == TournamentStage.init)
        {
            var timeleft = td.timeleft;
            var newTf = td.tf;
            var oldTf = SESSION.sm.GetTournamentTF();

            // With joinCutOff at 700, a new tf with 500 seconds left goes to awaiting for those
            // 500 seconds and then back to init; a new tf with 900 seconds left, or a tf that is
            // already stored, joins.
            if (newTf != oldTf && timeleft < joinCutOff)
            {
               stage = TournamentStage.awaiting;
               return;
            }
            else
            {
                // From init this sets inProgress, and the watcher then sets finishTime; the labels
                // below are refilled on every list while the tournament is in progress.
                stage = TournamentStage.inProgress;
            }
        }


        winTotalPlayersIPLabel.text = App.text("win_total_players_postfix") + td.total;
        winTopPlayersIPLabel.text = SlotUtils.TournamentPaidPlayers(td.total)+ App.text("win_won_players_prefix");
        poolsizeIPLabel.text = td.fund.ToString("n0");

        showStagePanel();
	}

	/// <summary>
	/// Shows up to six rows of td.list. If the player's uid is not among the first five rows and a
	/// sixth row exists, that row is overwritten in td.list itself with the player's uid, name,
	/// gold and silver and a zero score, keeping that entry's place.
	/// </summary>
	void refreshMainTable()
	{
		var total = 6;
		bool alreadyAdded = false;

		for (int i=0;i<total;i++)
		{
			if (td.list.Count > i)
            {
                if (td.list[i].uid == SESSION.sm.GetStoredUid()) 
				{
					alreadyAdded = true;
				}

                if (i == total - 1 && !alreadyAdded && td.list[i].uid!= SESSION.sm.GetStoredUid())
                {
                    td.list[i].uid = SESSION.sm.GetStoredUid();
                    td.list[i].score = 0;
                    td.list[i].fn = SESSION.sm.GetStoredName();
                    td.list[i].silver = SESSION.sm.GetSilver();
                    td.list[i].gold = SESSION.sm.GetGold();
				}

                mainShilds[i].gameObject.SetActive(true);
                string avatarUrl = 	App.param.fbgraphapi + td.list[i].uid + "/picture/?height=60&width=60";
				mainShilds[i].SetupShild(avatarUrl, td.list[i].place, td.list[i].fn, td.list[i].score, td.list[i].gold, td.list[i].silver);
			}
			else
			{
				mainShilds[i].gameObject.SetActive(false);
			}
		}

	}

	/// <summary>
	/// Shows up to five rows of td.lead and hides rows beyond the received count.
	/// </summary>
	void refreshLeadTable()
	{
		int total = 5;

		for (int i=0;i<total;i++)
		{
			if (td.lead.Count > i)
            {
                leadShilds[i].gameObject.SetActive(true);
				string avatarUrl = App.param.fbgraphapi + td.lead[i].uid + "/picture/?height=60&width=60";
				leadShilds[i].SetupShild(avatarUrl, td.lead[i].place, td.lead[i].fn, td.lead[i].score, td.lead[i].gold, td.lead[i].silver);
			}
			else
			{
				leadShilds[i].gameObject.SetActive(false);
			}
		}

	}

	#endregion

	#region win

	/// <summary>
	/// Fills the finished-tournament panel from tourResult: up to five leader rows with their
	/// computed prizes, the totals, the player's own place, and either the prize or the
	/// lost-tournament XP. It then loads the player's own avatar.
	/// </summary>
	void refreshWinTable()
	{
		int total = 5;
		for (int i=0;i<total;i++)
		{

			if (tourResult.lead.Count > i)
            {
                winShilds[i].gameObject.SetActive(true);
                string avatarUrl = App.param.fbgraphapi + tourResult.lead[i].uid + "/picture/?height=60&width=60";
				// The result reply carries no gold or silver per player, so these are passed as
				// zero.
				winShilds[i].SetupShild(avatarUrl, tourResult.lead[i].place, tourResult.lead[i].fn, tourResult.lead[i].prize, tourResult.lead[i].gold, tourResult.lead[i].silver);
			}
			else
			{
				winShilds[i].gameObject.SetActive(false);
			}
		}

		winTotalPlayersLabel.text = App.text("win_total_players_postfix") + tourResult.total;
        winTopPlayersLabel.text = SlotUtils.TournamentPaidPlayers(tourResult.total)+ App.text("win_won_players_prefix");

        var url = App.param.fbgraphapi + SESSION.sm.GetStoredUid() + "/picture/?height=60&width=60";

		winOwnPlace.text = "#" + tourResult.place;

		if (tourResult.prize == 0)
		{
			winOwnPrice.text = SESSION.xp_for_tournament_lost+ App.text("win_xp_prefix");
        } else 
		{
			winOwnPrice.text = tourResult.prize + App.text("win_coins_prefix");
        }

		StartCoroutine (loadOwnPicture (url));
	}


    IEnumerator loadOwnPicture(string url)
    {
        var wwwMainPic = new WWW(url);
        yield return wwwMainPic;

        winOwnPic.texture = wwwMainPic.texture;
        winOwnPic.color = Color.white;
	}

	#endregion


	#region initTables
	/// <summary>
	/// Creates six main rows, six lead rows and five win rows once; all stay hidden until a refresh
	/// activates them.
	/// </summary>
	void InitShildPanels () 
	{
        mainShilds = new List<TourShildManager>();
        createShild(MainShildPrefab, mainlistRoot, mainShilds, 6);

        leadShilds = new List<TourShildManager>();
        createShild(LeadShildPrefab, leadlistRoot, leadShilds, 6);

        winShilds = new List<WinShildManager>();
        createWinShild(WinShildPrefab, winlistRoot, winShilds, 5);
	}

    void createShild(GameObject shildPrefab, Transform listRoot, List<TourShildManager> shilds, int num) 
	{
        for (int i=0;i<num;i++)
        {
            var shild = (GameObject)Instantiate(shildPrefab);
            shild.transform.SetParent(listRoot, false);
            shilds.Add(shild.GetComponent<TourShildManager>());
            shild.SetActive(false);

        }
    }

    void createWinShild(GameObject shildPrefab, Transform listRoot, List<WinShildManager> shilds, int num)
    {
        for (int i = 0; i < num; i++)
        {
            var shild = (GameObject)Instantiate(shildPrefab);
            shild.transform.SetParent(listRoot, false);
            shilds.Add(shild.GetComponent<WinShildManager>());
            shild.SetActive(false);
        }
    }

    #endregion

    void OnDisable()
	{
		THIS = null;
	}

    /// <summary>
    /// Stage seen by the watcher on its last frame; comparing against it is how stage changes are
    /// detected.
    /// </summary>
    TournamentStage prevStage;



    /// <summary>
    /// Handles the result reply by its status string. "1" retries after 0.5 to 0.8 seconds, "2" and
    /// "3" retry after 5 seconds, "-1" logs the error code and returns to init, and "completed"
    /// builds tourResult, grants rewards and moves to completed. Any other status does nothing, and
    /// a failed cast or parse is logged with its stack trace.
    /// </summary>
    public void UnpackTournamentResult(object jdata)
    {
        try
        {
            var data = (Dictionary<string, object>)jdata;

            var status = data["status"].ToString();



            if (status == "1")
            {
                Invoke("AskForTournamentResult", UnityEngine.Random.Range(0.5f, 0.8f));
                return;
            }


            if (status == "2")
            {
                Invoke("AskForTournamentResult", 5);
                return;
            }

            if (status == "3")
            {
                Invoke("AskForTournamentResult", 5);
                return;
            }

            if (status == "-1")
            {
                //перейти к пустому
                int error = System.Convert.ToInt16(data["error"]);
                SESSION.communicationManager.Logger("player asked for tournament result, but received error with code " + error + ", tf was " + SESSION.sm.GetTournamentTF (), 2);
                stage = TournamentStage.init;
                return;
            }


            if (status == "completed")
            {
                tourResult = new TournamentResult();
                tourResult.tf = data["tf"].ToString();
                var place = System.Convert.ToInt16(data["place"]);
                tourResult.section = System.Convert.ToInt16(data["sec"].ToString());
                tourResult.fund = System.Convert.ToInt32(data["fund"].ToString());
                tourResult.total = System.Convert.ToInt16(data["total"].ToString());
                tourResult.place = place;
                tourResult.lead = new List<TourPlayer>();
                // The prize is the fund times the payout percentage for this place; a fund of
                // 10000 with a payout of 25 gives 2500, and a payout of 0 gives no prize.
                tourResult.prize = Mathf.RoundToInt(tourResult.fund * SlotUtils.TournamentPayout(tourResult.total, tourResult.place) / 100f);

                var lead = (List<object>)data["lead"];

                int prize=0;

                foreach (var player in lead)
                {

                    var playerdata = (Dictionary<string, object>)player;
                    var newPlayer = new TourPlayer();
                    newPlayer.uid = playerdata["uid"].ToString();
                    newPlayer.fn = playerdata["fn"].ToString();
                    newPlayer.score = System.Convert.ToInt32(playerdata["score"].ToString());
                    newPlayer.place = System.Convert.ToInt32(playerdata["place"].ToString());

                    prize = Mathf.RoundToInt(tourResult.fund * SlotUtils.TournamentPayout(tourResult.total, newPlayer.place) / 100f);
                    newPlayer.prize = prize;

                    tourResult.lead.Add(newPlayer);
                }

                //bonuses
                if(tourResult.place == 1)
                {
                    // First place earns one gold, any other paid place earns one silver, and
                    // unpaid places get neither.
                    SESSION.vi.UpdateGold(1);
                } else if (tourResult.prize!=0)
                {
                    SESSION.vi.UpdateSilver(1);
                }


                if(tourResult.prize==0)
                {
                    // An unpaid place earns the lost-tournament XP instead of chips, and only paid
                    // results are sent to the tournament history.
                    SESSION.vi.UpdateExp(SESSION.xp_for_tournament_lost);
                } else {
                    SESSION.vi.UpdateChipsFromOutside (tourResult.prize);
                    SESSION.communicationManager.SendTournamentHistory(tourResult.tf, tourResult.place, tourResult.prize);
                }


                // The stage is set before sharing, so the watcher shows the result panel while the
                // share runs.
                stage = TournamentStage.completed;

                if (tourResult.prize != 0 && SESSION.NetworkService.IsUserLoggedIn() && SlotUtils.isFeedAvailable())
                {
                    // Auto play is paused for the share and resumed in shareCallback.
                    SlotMeta.THIS.elosSlot.ui.pauseAutoIfNeeds();
                    SESSION.NetworkService.ShareTournamentResults(place, shareCallback);
                }

            }
        }
        catch (Exception ex)
        {
			string stacktrace = ex.StackTrace.ToString ();
			SESSION.communicationManager.Logger ("while asked for tournament result: "+ ex.Message, 1,"error",stacktrace );
        }
    }

    void shareCallback()
    {
        SlotMeta.THIS.elosSlot.ui.ResumeAutoIfNeeds();
    }

    /// <summary>
    /// Parses a list reply into td. A failed cast, a missing key or a number outside the conversion
    /// range is logged and skips UpdateTournamentContent, which can leave td partly updated. A
    /// reply without meta leaves td unchanged but still runs UpdateTournamentContent.
    /// </summary>
    public void UnpackTournamentData(object jdata)
	{
		try
		{
			Dictionary<string, object> data = (Dictionary<string,object>)jdata;

			if (data.ContainsKey("meta"))
			{
				Dictionary<string, object> meta = (Dictionary<string,object>)data["meta"];
				td.tf = meta["tf"].ToString();
				// This is an Int16 conversion, so a tl above 32767 seconds throws and ends up in
				// the catch.
				td.timeleft = System.Convert.ToInt16(meta["tl"].ToString());
				td.section = System.Convert.ToInt16(meta["sec"].ToString());
				td.total = System.Convert.ToInt16(meta["count"].ToString());
				td.fund = System.Convert.ToInt32(meta["fund"].ToString());

				List<object> lead = (List<object>)data["lead"];
				td.lead = new List<TourPlayer>();
				foreach (var player in lead)
				{
					Dictionary<string, object> _player = (Dictionary<string, object>)player;

					TourPlayer newPlayer = new TourPlayer();
					newPlayer.uid = _player["uid"].ToString();
					newPlayer.fn = _player["fn"].ToString();
					newPlayer.score = System.Convert.ToInt32(_player["score"].ToString());
					newPlayer.place = System.Convert.ToInt32(_player["place"].ToString());
					newPlayer.gold = System.Convert.ToInt32(_player["gold"].ToString());
					newPlayer.silver = System.Convert.ToInt32(_player["silver"].ToString());
					td.lead.Add(newPlayer);
				}

				List<object> list = (List<object>)data["list"];
				td.list = new List<TourPlayer>();
				foreach (var player in list) {
					Dictionary<string, object> _player = (Dictionary<string, object>)player;

					TourPlayer newPlayer = new TourPlayer();
					newPlayer.uid = _player["uid"].ToString();
					newPlayer.fn = _player["fn"].ToString();
					newPlayer.score = System.Convert.ToInt32(_player["score"].ToString());
					newPlayer.place = System.Convert.ToInt32(_player["place"].ToString());
					newPlayer.gold = System.Convert.ToInt32(_player["gold"].ToString());
					newPlayer.silver = System.Convert.ToInt32(_player["silver"].ToString());
					td.list.Add(newPlayer);
				}
			}

		}
		catch (Exception e)
		{
			string stacktrace = e.StackTrace.ToString ();
			SESSION.communicationManager.Logger (e.Message,1, "error",stacktrace);
			return;
		}

        UpdateTournamentContent();
	}

	/// <summary>
	/// Each panel is active only in its own stage, so init shows none of them. Inside the
	/// in-progress panel, tableMode decides whether the lead list or the main list is shown and
	/// refreshed from td.
	/// </summary>
	void showStagePanel()
	{
        inprogressPanel.SetActive(stage == TournamentStage.inProgress);
        awaitingPanel.SetActive(stage == TournamentStage.awaiting);
        waitingForResultPanel.SetActive(stage == TournamentStage.waitingForResult);
        payoutTablePanel.SetActive(stage == TournamentStage.showPayoutTable);
        resultPanel.SetActive(stage == TournamentStage.completed );

        if (stage == TournamentStage.inProgress)
        {
            leadList.SetActive(tableMode == LeadTableMode.lead);
            mainList.SetActive(tableMode == LeadTableMode.list);

            if (tableMode == LeadTableMode.lead)
            {
                refreshLeadTable();
            }
            else
            {
                refreshMainTable();
            }
        }
	}
}
