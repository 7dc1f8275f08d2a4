using UnityEngine;

public class RigidCoinManager : MonoBehaviour {

    public float minHeightToDiactivate = -100;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // The object is deactivated, not destroyed, once it falls below this world y.
        if (transform.position.y < minHeightToDiactivate)
        {
            gameObject.SetActive(false);
        }
	}
}
