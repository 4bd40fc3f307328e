/*
 * Spins two rings and three ray layers of a sun model about their local Z axes each frame, at
 * different multiples and directions of one shared rotationSpeed so the layers drift against each
 * other.
 */
using UnityEngine;

public class SQ_VoyageSun : MonoBehaviour {

    public Transform sunFullObj;
    public Transform sunMesh;

    public Transform ring1;
    public Transform ring2;

    public Transform rays1;
    public Transform rays2;
    public Transform rays3;

    public float rotationSpeed = 10000;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        ring1.Rotate(0f, 0f, Time.deltaTime * rotationSpeed * 2.3f, Space.Self);
        ring2.Rotate(0f, 0f, Time.deltaTime * rotationSpeed * -1.5f, Space.Self);

        rays1.Rotate(0f, 0f, Time.deltaTime * rotationSpeed * 1.2f, Space.Self);
        rays2.Rotate(0f, 0f, Time.deltaTime * rotationSpeed * 0.2f, Space.Self);
        rays3.Rotate(0f, 0f, Time.deltaTime * rotationSpeed * -2.0f, Space.Self);
    }
}
