/*
 * Fills a tournament winner row with the prize, or with the lost-tournament XP text when the prize
 * is zero, and shows the gold star only for first place.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinShildManager : ShildManagerBase {

    public void SetupShild(string url, int place, string name, int bonus,  int gold, int silver)
    {
		bonusLabel.text = bonus.ToString("n0");

		SetupShildBase(url, place, name,  gold,  silver);

		if (bonus == 0)
		{
			bonusLabel.text = SESSION.xp_for_tournament_lost + " XP";
		}

		gstar.SetActive(place == 1);
		sstar.SetActive(place != 1);

    }
}
