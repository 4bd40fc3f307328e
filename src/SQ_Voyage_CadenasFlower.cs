using UnityEngine;

public class SQ_Voyage_CadenasFlower : MonoBehaviour {

    public Transform camera;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // Turns toward the camera, then keeps only the local Y angle so the flower stays upright.
        transform.LookAt(camera, transform.parent.up);
        transform.localRotation = Quaternion.Euler(0f, transform.localRotation.eulerAngles.y, 0f);
	}
}
