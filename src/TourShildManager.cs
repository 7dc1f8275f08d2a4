/*
 * Fills a tournament row, printing the score with grouping or "0" when it is not positive, and
 * then fills the shared row fields.
 */
using UnityEngine.UI;

public class TourShildManager : ShildManagerBase 
{
	public Text scoreLabel;

    public void SetupShild(string url, int place, string name, int score, int gold, int silver)
	{
		scoreLabel.text = (score > 0) ? score.ToString("n0") : "0";
		SetupShildBase(url, place, name,  gold,  silver);
	}
}
