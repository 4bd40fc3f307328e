/*
 * Fades every renderer in this object and its descendants out by lowering material alpha FadeSpeed
 * per second. On the frame after a pass finds no alpha above 0, it destroys the whole object. At
 * the default 2, a fully opaque flower vanishes in about half a second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class G_FlowerFadeOut : MonoBehaviour {

    private bool jobDone = false;

    public float FadeSpeed = 2f;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (jobDone)
        {
            Object.Destroy(this.gameObject);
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
            c.a -= FadeSpeed*Time.deltaTime;
            o.GetComponent<Renderer>().material.color = c;
            if (c.a > 0)
            {
                jobDone = false;
            }
        }
    }

}
