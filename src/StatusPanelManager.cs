/*
 * Keeps the status bar's gold, silver and status name in step with the session by polling every
 * 0.3 seconds for the component's lifetime, writing a label only when its value changed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatusPanelManager : MonoBehaviour {

    public Text goldNum;
    public Text silverNum;
    public Text statusName;

    /// <summary>
    /// The -1 and empty seeds make the first pass write any real amount.
    /// </summary>
    int oldGold = -1;
    int oldSilver = -1;
    string oldname = string.Empty;

    IEnumerator Start()
    {
        while (true)
        {
            int g = SESSION.sm.GetGold();
            int s = SESSION.sm.GetSilver();
            if(oldGold != g)
            {
                oldGold = g;
                // "n0" adds group separators with no decimals, e.g. 1234567 becomes 1,234,567
                // under an English culture.
                goldNum.text = g.ToString("n0");
            }
            if(oldSilver != s)
            {
                oldSilver = s;
                silverNum.text = s.ToString("n0");
            }

            StatusInfoMeta sim = SlotUtils.GetStatusInfoMeta();
            if(oldname != sim.statusName)
            {
                oldname = sim.statusName;
                statusName.text = sim.statusName;
            }
            yield return new WaitForSeconds(.3f);
        }
    }

    public void ButtonPressed()
    {
        DialogSupervisor.THIS.ShowDialog("StatusInfo", null);
    }

}
