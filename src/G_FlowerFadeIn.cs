/*
 * Fades every renderer in this object and its descendants from transparent toward opaque by
 * raising material alpha FadeSpeed per second. Once a full pass finds every alpha at 1 or above,
 * the next frame disables the component. At 0.8, a fade from 0 takes about 1.25 seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class G_FlowerFadeIn : MonoBehaviour {

    private bool jobDone = false;

    public float FadeSpeed = 0.8f;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (jobDone)
        {
            this.enabled = false;
        }
        jobDone = true;
        FadeIn(this.transform);
    }

    void FadeIn(Transform o)
    {
        for (int i=0; i< o.childCount; i++)
        {
            FadeIn(o.GetChild(i));
        }

        if (o.gameObject.GetComponent<Renderer>() != null)
        {
            
            Color c = o.GetComponent<Renderer>().material.color;
            c.a += FadeSpeed*Time.deltaTime;
            o.GetComponent<Renderer>().material.color = c;
            if (c.a < 1)
            {
                jobDone = false;
            }
        }
    }

}
