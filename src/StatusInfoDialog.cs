/*
 * Fills the status info dialog each time it is shown. The shield list is rebuilt from the status
 * table, the player's gold, silver, status name and multiplier label are written, and only then is
 * the base dialog shown.
 */
using UnityEngine.UI;
using UnityEngine;


public class StatusInfoDialog : DialogManagerBase {

	public GameObject shildPrefab;
   	public Transform shildRoot;
	public Text statusName;
	public Text gNum;
	public Text sNum	;
	public Text multTitle;

    public override void ShowDialog(object data)
    {		
        initShilds();
        initOwnStatus();
        base.ShowDialog(data);
    }


    void initOwnStatus()
    {
        int gold = SESSION.sm.GetGold();
        int silver = SESSION.sm.GetSilver();

        var status = SlotUtils.GetStatusInfoMeta();

        statusName.text = status.statusName;
        gNum.text = gold.ToString("n0");
        sNum.text = silver.ToString("n0");
        multTitle.text = status.multLabel;
    }






    void initShilds ()
    {
        int index = 0;
        // Destroy takes effect after the current update, so the old children are still present
        // while the new shields are being added.
        foreach (Transform child in shildRoot) {
            GameObject.Destroy(child.gameObject);
        }


        foreach(var status in App.param.statusTable){
            // The first entry of the status table gets no shield.
            if (index++==0) continue;

			var instantiatedShild = (GameObject)Instantiate(shildPrefab);
			instantiatedShild.SetActive(true);
			instantiatedShild.transform.SetParent(shildRoot, false);

            StatusInfoShild shild = instantiatedShild.GetComponent<StatusInfoShild>();
            shild.InitInfoShild(status);

        }
    }
}
