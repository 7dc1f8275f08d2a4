using UnityEngine;

/// <summary>
/// Button that opens the "CashOut" dialog with no data.
/// </summary>
public class CashOutShild : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	public void ButtonPressed() {
		// The dialog then reads the stored current app id itself.
		DialogSupervisor.THIS.ShowDialog ("CashOut", null);
	}
}
