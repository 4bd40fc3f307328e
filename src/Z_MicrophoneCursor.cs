using UnityEngine;

public class Z_MicrophoneCursor : MonoBehaviour {

    public Z_MainOptions MainOptions;
    
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Maps sensitivity to local X as value*3 - 1.5, so 0 gives -1.5 and 1 gives 1.5.
        transform.localPosition = new Vector3(MainOptions.MicrophoneSensitivity * 3f - 1.5f, transform.localPosition.y, transform.localPosition.z);
	}
}
