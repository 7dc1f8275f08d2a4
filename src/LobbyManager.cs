/*
 * Maps a chosen slot id to its prefab and loads the slot scene, handing the prefab over through
 * the static SESSION.activeSlotPrefab. A coroutine path instead waits for AssetManager, loads a
 * bundle and takes the prefab from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LobbyManager : MonoBehaviour {

    AssetManager assetManager;
    public GameObject[] slotPrefabs;
    public List<string> slotNames;

	// Use this for initialization
	void Start () {
        assetManager = AssetManager.instance;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    
    public void SlotSelected(string slotId)
    {
        // slotNames and slotPrefabs must stay parallel; an unknown id makes IndexOf return -1 and
        // the array access throws.
        SESSION.activeSlotPrefab = slotPrefabs[slotNames.IndexOf(slotId)] as GameObject;
        SceneManager.LoadScene("slotScene");
    }

    IEnumerator loadSlotAsync(string bundleName, string slotName)
    {
        while(!assetManager.isReady)
        {
            yield return null;
        }
        assetManager.LoadBundle(bundleName);
        // Polled once per frame until the bundle reports loaded.
        while(!assetManager.IsBundleLoaded(bundleName))
        {
            yield return null;
        }
        SceneManager.LoadScene("slotScene");
        SESSION.activeSlotPrefab = assetManager.GetAssetFromBundle(bundleName, bundleName) as GameObject;
    }
}
