/*
 * Switches the sibling CanvasScaler between matching width and matching height as the screen's
 * aspect ratio crosses idealRation, and exposes a width-based zoom.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class ScreenSizeKeeper : MonoBehaviour {
	private CanvasScaler canvasScaler;
	public float idealRation = 1.3934426f;
	public static float zoom;
	private float _prevRation = 0;

	// Use this for initialization
	void Start () {
		canvasScaler = GetComponent<CanvasScaler>();
	}

	// Update is called once per frame
	void Update () {
		float r = idealRation/((float)Screen.width/(float)Screen.height);
		zoom = Screen.width/850f;
		if(_prevRation!=r) {
			// r above 1 means the screen is narrower than ideal, so the scaler matches width (0).
			canvasScaler.matchWidthOrHeight = r>1?0:1;
			_prevRation = r;
		}

	}


}
