/*
 * Drives one lobby slot button: it decides from config and player experience whether the slot is
 * open, then polls the unlocked-slot list every 0.3 seconds until it is. Clicks open the slot
 * through LobbyManager when active or show the LevelLocked dialog otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlotSelector : MonoBehaviour {
	
    public string slotId;
    public GameObject playButton;
    public GameObject unlockButton;
    public LobbyManager lobbyManager;
    public Image logo;

    SlotSelectorMeta meta;
    bool isActive;

	// Use this for initialization
	void Start () {
        if(!App.param.slotConfig.ContainsKey(slotId))
        {
            Debug.LogError("Unknown slot id: " + slotId);
            // Returning here leaves meta null, isActive false and the watcher unstarted, so clicks
            // show the locked dialog.
            return;
        }
        meta = App.param.slotConfig[slotId];
        int level = SlotUtils.ExpToLevel(SESSION.sm.GetExp());
        // Example: unlockLevel 5 with player level 5 makes the slot active.
        isActive = level >= meta.unlockLevel;
        StartCoroutine("watchUnlock");
        
    }

    public void ButtonClicked()
    {
        if(isActive)
        {
            lobbyManager.SlotSelected(slotId);
        }
        else
        {
            DialogSupervisor.THIS.ShowDialog("LevelLocked", this);
        }
    }

    IEnumerator watchUnlock()
    {
        while (true)
        {
            List<string> unlocked = SESSION.sm.GetUnlockedSlotList();
            if (unlocked.Contains(slotId)) isActive = true;
            updateButtons();
            // Once active the loop ends, so the buttons never switch back to locked.
            if (isActive) break;
            yield return new WaitForSeconds(.3f);
        }
        yield return null;
    }

    void updateButtons()
    {
        playButton.SetActive(isActive);
        unlockButton.SetActive(!isActive);
    }
}
