using UnityEngine;

/// <summary>
/// Lobby button that opens the settings dialog.
/// </summary>
public class ToolShild : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}

    public void ButtonClicked()
    {
        DialogSupervisor.THIS.ShowDialog("Settings");
    }
	
	// Update is called once per frame
	void Update () {
	}
}
