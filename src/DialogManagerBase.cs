using UnityEngine;

public class DialogManagerBase : MonoBehaviour {

	// Use this for initialization
	protected virtual void Start ()
    {
	}
	
	// Update is called once per frame
	protected virtual void Update ()
    {
	
	}

    /// <summary>
    /// Subclasses fill their views from data first, then call this to make the dialog visible.
    /// </summary>
    public virtual void ShowDialog(object data)
    {
        gameObject.SetActive(true);
    }

    public virtual void HideDialog()
    {
        gameObject.SetActive(false);
    }

}
