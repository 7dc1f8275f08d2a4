using UnityEngine;
using CSFramework;

/// <summary>
/// The running slot of the slot scene: puts a copy of the slot chosen in the lobby
/// (SESSION.activeSlotPrefab) under itself and keeps its Elos.
/// </summary>
public class SlotMeta : MonoBehaviour
{
	public static SlotMeta THIS = null;

	public Elos elosSlot;

	void Awake ()
	{
		THIS = this;
		GameObject slot = Instantiate (SESSION.activeSlotPrefab);
		slot.transform.SetParent (transform, false);
		elosSlot = slot.GetComponent<Elos> ();
		SESSION.vi.RestoreValuablesFromStorage ();
	}

	void OnDisable ()
	{
		THIS = null;
	}
}
