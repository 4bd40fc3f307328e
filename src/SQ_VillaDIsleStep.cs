/*
 * Fades its material toward the colour given to ChangeFor while jittering around the position it
 * had at Start. When the fade ends it snaps back and calls the generator's EmitPapillon. A new
 * ChangeFor replaces any pending fade and starts from the current colour.
 */
using UnityEngine;

public class SQ_VillaDIsleStep : MonoBehaviour {
    Material        m;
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
	Vector3			initialLocalPosition;

    public SQ_VillaDIsle generator;
    float       shakeIntensity = 0.3f;
        
    void Start () {
		initialLocalPosition = transform.localPosition;
    }
	
	void Update () {
        if (change && Time.time > changeBeginTime) {    
            Mat.color = Color.Lerp(oldColor, newColor, (Time.time - changeBeginTime) / (changeEndingTime - changeBeginTime));
            Vector3 shakeVec = new Vector3(Random.Range(-shakeIntensity, shakeIntensity), Random.Range(-shakeIntensity, shakeIntensity), Random.Range(-shakeIntensity, shakeIntensity));

            // The factor is 0.6 at the window's ends and 0.1 at its middle, so the offset is
            // divided by 6 or by 1: the shake peaks at 0.3 mid-fade and is 0.05 at the edges.
            float shakeFactor = Mathf.Abs(((changeEndingTime + changeBeginTime)/2f - Time.time) / (changeEndingTime - changeBeginTime));
            shakeFactor += 0.1f;
            if (shakeFactor != 0)
                shakeVec /= shakeFactor * 10f;

            transform.localPosition = initialLocalPosition + shakeVec;
            if (Time.time > changeEndingTime) {
                oldColor = newColor;
                // Restores the exact rest position so no jitter offset remains.
                transform.localPosition = initialLocalPosition;
                change = false;

                generator.EmitPapillon(this.transform.position, newColor);
            }
        }
    }

    public void Test() {
        Mat.color = new Color(Random.Range(0f, 0f), Random.Range(0f, 0f), Random.Range(0f, 1f), Random.Range(0f, 1f));
    }

    public void ChangeFor(Color color, float timeBegin, float duration) {
        change = true;
        changeBeginTime = timeBegin;
        changeEndingTime = timeBegin + duration;
        oldColor = Mat.color;
        newColor = color;
    }
}
