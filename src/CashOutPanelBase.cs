/*
 * Base for the cash-out side panels: Init shows the panel and Hide hides it.
 */
using UnityEngine;

public class CashOutPanelBase : MonoBehaviour {

	// Use this for initialization
	protected virtual void Start () {
	
	}

	public virtual void Hide() {
		gameObject.SetActive (false);
	}

	public virtual void Init(string appId) {
		gameObject.SetActive (true);

	}

}
