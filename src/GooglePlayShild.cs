/*
 * Hides itself on mobile or when alwaysOff is set; otherwise it opens the configured store URL in
 * a new browser window through page JavaScript.
 */
using UnityEngine;

public class GooglePlayShild : MonoBehaviour {

    public bool alwaysOff = false;

	void Start ()
    {
        if (SESSION.isMobile || alwaysOff)
        {
            gameObject.SetActive(false);
        }
	}

    public void gotoGooglePlay()
    {
        Application.ExternalEval("window.open(\"" + App.param.googlePlayURL + "\",'')");
    }
}
