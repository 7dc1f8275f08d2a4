/*
 * Animates the daily bonus button. One coroutine checks once a second whether the bonus is
 * available. Another cycles three star objects every speed seconds while it is available, and
 * hides them and the title effect while it is not. isActive is the state the two coroutines share.
 */
using UnityEngine;
using System.Collections;

public class DailyBonusShild : MonoBehaviour {

	public GameObject stars1;
	public GameObject stars2;
	public GameObject stars3;
	public GameObject titleEffect;

	public float speed = 0.5f;
	public bool isActive = true;

	void Start () {

		StartCoroutine (watchActive ());
		StartCoroutine (startsOn ());
	}

	public void ButtonPressed() {
		DialogSupervisor.THIS.ShowDialog ("DailyBonus", null);
	}

	IEnumerator watchActive() {
		while (true) {
			isActive = System.DateTime.Now > SESSION.sm.GetLastBonusDate().AddSeconds(SESSION.sm.GetDailyBonusInterval());
			yield return new WaitForSeconds(1f);
		}
	}

	IEnumerator startsOn () {
		int ind = 0;
		titleEffect.SetActive(true);

		while (true) {
			// The index runs 1, 2, 0, 1…, so stars2 lights first.
			ind++;
			if (ind == 3 ) {
				ind = 0;
			}

			if (isActive) {

				stars1.SetActive (ind == 0);
				stars2.SetActive (ind == 1);
				stars3.SetActive (ind == 2);
				yield return new WaitForSeconds (speed);
			} else {
				stars1.SetActive (false);
				stars2.SetActive (false);
				stars3.SetActive (false);
				titleEffect.SetActive(false);
				// Checks every frame so the effect returns as soon as the watcher flips isActive.
				while (!isActive) {
					yield return null;
				}
				titleEffect.SetActive(true);

			}


		
		
		}

	}
}
