/*
 * Unity component with one private method taking a string; its body is empty.
 */
using UnityEngine;

public class LoadJSON : MonoBehaviour {

    void ProcessBooks(string jsonString)
    {
    }
}
