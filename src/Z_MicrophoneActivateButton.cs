/*
 * Turns taps on this object's collider into a microphone toggle: each touch that just began is
 * cast as a ray from the main camera, and if the nearest hit is this object the option screen
 * flips the stored flag.
 */
using UnityEngine;

public class Z_MicrophoneActivateButton : MonoBehaviour {

    public Z_MicrophoneOptionScreen microphoneOptionScreen;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        for (int i = 0; i < Input.touches.Length; i++) {
            if (Input.touches[i].phase == TouchPhase.Began) {
                Ray raytouch = Camera.main.ScreenPointToRay(Input.touches[i].position);
                RaycastHit hittouch;
                if (Physics.Raycast(raytouch, out hittouch)) {
                    if (hittouch.collider.gameObject == this.gameObject) {
                        TaskOnClick();
                    }
                }
            }
        }
    }

    public void TaskOnClick() {
        microphoneOptionScreen.SwitchMicrophoneActive();
    }
}
