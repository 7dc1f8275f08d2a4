using UnityEngine;
using UnityEngine.Networking;

public class LoadJSON : MonoBehaviour {

    void ProcessBooks(string jsonString)
    {
    }
}
