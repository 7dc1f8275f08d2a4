/*
 * Fills a status info panel from a StatusInfoMeta, hiding the silver and XP parts when their
 * values are -1 or less.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusInfoMeta
{
    public int gold;
    public int silver;
    public int xp;
    public string statusName;
    public int mult;
    public string multLabel;
}

public class StatusInfoShild : MonoBehaviour {

    public Text statusName;
    public Text goldNum;
    public Text silverNum;
    public GameObject silverStar;
    public Text xpNum;
    public Text orSilver;
    public Text orXP;
    public Text multNum;
    

	public void InitInfoShild (StatusInfoMeta meta) {
        // A negative silver value hides its number, "or" label and star together; gold has no such
        // check.
        silverNum.gameObject.SetActive(meta.silver > -1);
        orSilver.gameObject.SetActive(meta.silver > -1);
        silverStar.gameObject.SetActive(meta.silver > -1);
        xpNum.gameObject.SetActive(meta.xp > -1);
        orXP.gameObject.SetActive(meta.xp > -1);

        goldNum.text = meta.gold.ToString();
        // Written even when hidden, so a hidden label can still hold "-1".
        silverNum.text = meta.silver.ToString();
        if (meta.xp > -1)
        {
            // XP is shown as a level, not as raw points.
            xpNum.text = "Level " + SlotUtils.ExpToLevel(meta.xp);
        }
        statusName.text = meta.statusName;
        multNum.text = "x" + meta.mult.ToString();
        
    }
}
