/*
 * Keeps an avatar image in step with the session uid. Once the network service exists, a watcher
 * coroutine restarts the download whenever the uid differs from the last one loaded and showing is
 * allowed, either by login or by ShowPicEvenLogoff.
 */
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;


public class UserPic : MonoBehaviour {

    public RawImage imgPic;
    public bool ShowPicEvenLogoff = false;

    string oldUid = "0";

    // Use this for initialization
    void Start()
    {
        StartCoroutine(picWatcher());
    }

    IEnumerator picWatcher()
    {
        while (SESSION.NetworkService == null) yield return null;

		while(true)
		{
            bool allowtoshow = SESSION.NetworkService.IsUserLoggedIn() || ShowPicEvenLogoff;

            if (allowtoshow && oldUid != SESSION .uid)
			{
				oldUid = SESSION.uid;
				StartCoroutine("uploadPic");

			}

			yield return null;
		}
	}

	IEnumerator uploadPic()
	{
        imgPic.gameObject.SetActive(false);

        string url = App.param.fbgraphapi + SESSION.uid + "/picture?type=square";


 		var imageURLWWW = new WWW(url);
		yield return imageURLWWW;

        // The image is shown again even when the download failed, and in that case it keeps its
        // previous texture.
        imgPic.gameObject.SetActive(true);

		if (imageURLWWW.error == null && imageURLWWW.texture != null) {
			imgPic.texture = imageURLWWW.texture;
		}

		yield return null;
	}
}
