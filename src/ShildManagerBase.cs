/*
 * Fills a ranked entry's place, name, gold and silver star counts, and a picture downloaded from a
 * URL into a raw image.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShildManagerBase : MonoBehaviour
{

    public RawImage picR;
    public Text placeLabel;
    public Text nameLabel;
    public Text bonusLabel;
    public GameObject gstar;
    public Text gnum;
    public GameObject sstar;
    public Text snum;

    protected void SetupShildBase(string url, int place, string name, int gold, int silver)
    {
        placeLabel.text = "#" + place;
        nameLabel.text = name;
        StartCoroutine(loadPicture(url));

        // The star objects and their number labels are optional. A star shows for a count of one
        // or more, and its number only above one; gold 1 shows the star alone, while gold 3 shows
        // it with 3.
        if (gstar != null)
        {
            gstar.SetActive(gold > 0);
        }

        if (gnum != null)
        {
            gnum.gameObject.SetActive(gold > 1);
            gnum.text = gold.ToString();
        }

        if (sstar != null)
        {
            sstar.SetActive(silver > 0);
        }

        if (snum != null)
        {
            snum.gameObject.SetActive(silver > 1);
            snum.text = silver.ToString();
        }
    }

    IEnumerator loadPicture(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // On a download error the image keeps its current texture and color; the request is
        // disposed either way.
        if (www.error == null)
        {
            picR.texture = www.texture;
            picR.color = Color.white;
        }
        www.Dispose();
    }
}
