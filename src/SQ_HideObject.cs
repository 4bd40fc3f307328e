using UnityEngine;

/// <summary>
/// Keeps the mesh renderer off until the game clock passes ShowTime, then turns it on once and
/// disables itself.
/// </summary>
public class SQ_HideObject : MonoBehaviour {
    public float ShowTime;
    private MeshRenderer _renderer;

    // Use this for initialization
    void Start () {
        _renderer = this.GetComponent<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// Time.time counts from startup, so ShowTime is an absolute time, not a delay.
		if (Time.time > ShowTime) {
            _renderer.enabled = true;
            this.enabled = false; // désactive ce script
        }
	}

    public void Show(bool show) {
        _renderer.enabled = show;
    }
}
