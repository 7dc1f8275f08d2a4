using UnityEngine;
using UnityEngine.UI;

public class LocalText : MonoBehaviour
{
    public string bundleName;
    public int varyNum = 0; //!0 used to vary phrases (next phrase will be appended to bundleName)

    private void OnEnable()
    {
        if (varyNum == 0)
        {
            GetComponent<Text>().text = App.text(bundleName);
        }else
        {
            // The integer upper bound is exclusive, so varyNum 3 picks bundleName1 to bundleName3.
            int ind = UnityEngine.Random.Range(1, varyNum + 1);
            GetComponent<Text>().text = App.text(bundleName + ind);
        }
    }
}
