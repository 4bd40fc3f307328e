/*
 * Fades its renderer's material from the current colour to a target over the time window that
 * ChangeFor sets.
 */
using UnityEngine;

public class SQ_VillaDIsleBackground : MonoBehaviour
{
    Material        m;
    /// <summary>
    /// Fetches the material on first use and records its colour as the fade start.
    /// </summary>
    Material        Mat {
        get {
            if (m == null) {
                m = GetComponent<Renderer>().material;
                oldColor = m.color;
            }
            return m;
        }
    }

    bool            change = false;
    float           changeBeginTime;
    float           changeEndingTime;
    Color           oldColor;
    Color           newColor;
        
    void Start () {
    }
	
	void Update () {
        if (change && Time.time > changeBeginTime) {    
            // Nothing changes before changeBeginTime; Color.Lerp clamps the factor, so the last
            // frame past the end still lands on newColor.
            Mat.color = Color.Lerp(oldColor, newColor, (Time.time - changeBeginTime) / (changeEndingTime - changeBeginTime));
            if (Time.time > changeEndingTime) {
                oldColor = newColor;
                change = false;
            }
        }
    }

    public void ChangeFor(Color color, float timeBegin, float duration) {
        change = true;
        changeBeginTime = timeBegin;
        changeEndingTime = timeBegin + duration;
        oldColor = Mat.color;
        newColor = color;
    }


}
