/*
 * Drives a scene of 15 steps that change colour in a wave. Start adds a step script to each child
 * Step_000 to Step_014 and a background script to Decors, then triggers a first wave from a random
 * step. Releasing a touch that began on QuadCollision, or a detected blow, calls TransformSteps.
 * That method allows one wave per two seconds and picks the first step from the swipe direction or
 * at random. GetNewColor supplies a saturated colour that differs enough from the previous one.
 */
using UnityEngine;
using System.Collections.Generic;

public class SQ_VillaDIsle : MonoBehaviour {
    H_MicrophoneInput _microphone;

    /// <summary>
    /// Must match the number of Step_ children, since Start uses each one it finds.
    /// </summary>
    const int		nbSteps					= 15;

    SQ_VillaDIsleBackground background;
    SQ_VillaDIsleStep[]	steps = new SQ_VillaDIsleStep[nbSteps];

    public List<SQ_VillaPapillon> Papillons = new List<SQ_VillaPapillon>();

    /// <summary>
    /// Minimum number of seconds between waves, enforced through nextTimeAction.
    /// </summary>
    float			nextTimeDelay = 2f;
    float			nextTimeAction;

    public GameObject QuadCollision;
    public ParticleSystem particleSys;

    audioManager audioMan;

    public int  MaxEntities     = 100;
    public float EntitiesScale  = 10f;

    /// <summary>
    /// pointTouched is the quad-local start of the tracked touch; touchFingerId -1 means no touch
    /// is tracked.
    /// </summary>
    Vector3     pointTouched = Vector3.zero;
    bool        touchBegun = false;
    int touchFingerId = -1;

	Color		_oldcolor;

    void Start () {
        audioMan = audioManager.GetCurrentManager();
        _microphone = GameObject.Find("MICROPHONE").GetComponent<H_MicrophoneInput>();

        for (int i = 0; i < nbSteps; i++) {
            // Formats the index to three digits, so step 7 is looked up as Step_007.
            Transform stepTransform = this.transform.Find("Step_" + string.Format("{0:000}", i));
            var     stepScript = stepTransform.gameObject.AddComponent(typeof(SQ_VillaDIsleStep)) as SQ_VillaDIsleStep;
                    stepScript.generator = this;
                    steps[i] = stepScript;
        }
        Transform  t = this.transform.Find("Decors");
        background = t.gameObject.AddComponent(typeof(SQ_VillaDIsleBackground)) as SQ_VillaDIsleBackground;

        TransformSteps(false, true);
    }
	
    void Update () {
        bool            doRefresh           = false;
        Vector3         touchLocalPos       = Vector3.zero;
        // Defaults to an upward wave from step 0 when no release on the quad sets it.
        bool            shouldIncrease      = true;

        bool            setColor            = false;
        bool            outsideCollider     = false;

        foreach (Touch t in Input.touches) {
            // Release of the finger that began on the quad; where it ends decides the direction.
            if (t.fingerId == touchFingerId && t.phase == TouchPhase.Ended) {
                // TOUCH END
                doRefresh = true;
                Ray ray = Camera.main.ScreenPointToRay(t.position);
                RaycastHit hitInfo;
                if (Physics.Raycast(ray, out hitInfo)) {
                    Debug.Log("RAYCAST HIT = " + hitInfo.point.x + " / " + hitInfo.point.y + " / " + hitInfo.point.z);
                    if (hitInfo.collider.gameObject == QuadCollision.gameObject) {
                        touchLocalPos = QuadCollision.transform.InverseTransformPoint(hitInfo.point);
                        // A release above the start point in quad space starts the wave at step 0,
                        // otherwise at step 14.
                        shouldIncrease = touchLocalPos.y - pointTouched.y > 0f;
                    }
                    else {
                        outsideCollider = true;
                    }
                }
                else {
                    outsideCollider = true;
                }

                // Releasing off the quad makes the first step random.
                if (outsideCollider) {
                    setColor = true;
                }

                doRefresh = true;
                touchFingerId = -1;
            }
            // A new touch on the quad replaces any touch already tracked.
            if (t.phase == TouchPhase.Began) {
                Ray ray = Camera.main.ScreenPointToRay(t.position);
                RaycastHit hitInfo;
                if (Physics.Raycast(ray, out hitInfo)) {
                    if (hitInfo.collider.gameObject == QuadCollision.gameObject) {
                        touchFingerId = t.fingerId;
                        touchBegun = true;
                        pointTouched = QuadCollision.transform.InverseTransformPoint(hitInfo.point);
                    }
                }
            }
        }

        // A blow also triggers a wave from a random step.
        if (_microphone.UserBlowOnScreenDetected() == true){
            doRefresh = true;
            setColor = true;
        }

        if (doRefresh) {
            TransformSteps(shouldIncrease, setColor);
        }
    }

    void TransformSteps(bool moveUp, bool randomize) {
        // Calls within two seconds of the last wave are dropped, not queued.
        if (Time.time < nextTimeAction) return;

        nextTimeAction = Time.time + nextTimeDelay;
        
        audioMan.PlaySoundEvent(4, 36, 4);

        Debug.Log("Change ! " + Time.time);
        int         firstStepToChange       = 0;
        if (moveUp)         firstStepToChange = 0;
        else                firstStepToChange = 14;
        // Integer Random.Range excludes the upper bound, giving 0 to 14.
        if (randomize)      firstStepToChange = Random.Range(0, nbSteps);

        Color newColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0.3f, 0.8f));
		newColor = GetNewColor();

        float   startBeginningTime      = Time.time + 0.1f;
        steps[firstStepToChange].ChangeFor(newColor, Time.time + 0.2f, 1f);

        float   colorHueRange = 0.3f;
        Color tempcolor1 = newColor;
        // Forward pass from the first step: each step starts 0.1 s after the previous one, and its
        // colour is a random walk of up to ±0.3 per channel from the last, keeping the base alpha;
        // starting at 5, step 8 begins 0.4 s from now.
        for (int i = firstStepToChange; i < nbSteps; i++) {
            tempcolor1 = new Color(tempcolor1.r + Random.Range(-colorHueRange, colorHueRange),
                                    tempcolor1.g + Random.Range(-colorHueRange, colorHueRange),
                                    tempcolor1.b + Random.Range(-colorHueRange, colorHueRange),
                                    newColor.a);
            steps[i].ChangeFor(tempcolor1, startBeginningTime + (i - firstStepToChange) * 0.1f, 0.5f);
        }
        tempcolor1 = newColor;
        // The backward pass begins at the first step again, so its call replaces the earlier ones
        // for that step.
        for (int i = firstStepToChange; i >= 0; i--) {
            tempcolor1 = new Color(tempcolor1.r + Random.Range(-colorHueRange, colorHueRange),
                                    tempcolor1.g + Random.Range(-colorHueRange, colorHueRange),
                                    tempcolor1.b + Random.Range(-colorHueRange, colorHueRange),
                                    newColor.a);
            steps[i].ChangeFor(tempcolor1, startBeginningTime + (firstStepToChange - i) * 0.1f, 0.5f);
        }

        // Particles take the inverse of the colour the backward pass ends on, which is step 0's
        // colour.
        Color     invertColor = new Color(1f - tempcolor1.r,
                                        1f - tempcolor1.g,
                                        1f - tempcolor1.b,
                                        1f);
        particleSys.startColor = invertColor;
    }


    /// <summary>
    /// Draws again until the summed channel distance from the previous colour is at least 0.8; red
    /// (1,0,0) after yellow (1,1,0) differs by 1 and is accepted.
    /// </summary>
    Color GetNewColor()
    {
	    Color color;
		float t = 0f;
		do
		{
			color = _GetNewColor();
			t = Mathf.Abs(_oldcolor.r - color.r) + Mathf.Abs(_oldcolor.g - color.g) + Mathf.Abs(_oldcolor.b - color.b);
		} while (t < 0.8f);

		_oldcolor = color;
    	return (color);
    }

	/// <summary>
	/// Gives 0, 1 and a random value to r, g and b in random order, so one channel is off and one
	/// is full; alpha is 0.5 to 0.7.
	/// </summary>
	Color _GetNewColor ()
    {
	    float[] values = new float[] {0f, 1f, Random.Range(0f, 1f)};
    
		List<float> valuesCopy = new List<float>();
		valuesCopy.Add(0f); valuesCopy.Add(1f); valuesCopy.Add(Random.Range(0f, 1f));

	    float   valueToUse = Random.Range(1f, 2f);
	    
		float	i = Random.Range(0f, 1f);
				valueToUse -= i;
	    float   j = valueToUse - Random.Range(0f, 1f);
				valueToUse -= j;
	    float   k = valueToUse;

		// Rounding a float in -0.49..2.49 gives 0, 1 or 2 with near-equal odds.
		int index = Mathf.RoundToInt(Random.Range(-.49f, 2.49f));
		i = valuesCopy[index];
	    valuesCopy.RemoveAt(index);
		index = Mathf.RoundToInt(Random.Range(-.49f, 1.49f));
		j = valuesCopy[index];
		valuesCopy.RemoveAt(index);
		k = valuesCopy[0];
    
		float b = Random.Range(0.5f, 0.7f);
		return (new Color(i, j, k, b));
    }

    public void EmitPapillon(Vector3 pos, Color c) {
        for (int i = 0; i < 0; i++) {
            if (Papillons.Count < MaxEntities) {
                GameObject e = Object.Instantiate(Resources.Load("SQ2017/VillaIsle/SQ_VillaPapillon", typeof(GameObject))) as GameObject;
                e.transform.position = pos;
                e.transform.eulerAngles = e.transform.eulerAngles + new Vector3(90, 0, Random.Range(-40, 40));
                e.transform.localScale = new Vector3(EntitiesScale, EntitiesScale, EntitiesScale);
                e.transform.parent = this.transform;

                var s = e.GetComponent<SQ_VillaPapillon>();
                s.Generator = this;
                s.Speed = 1.2f;
                s.Speed = s.Speed * Random.Range(1.0f, 2.0f);
                e.transform.localScale = e.transform.localScale * Random.Range(1.0f, 2.0f);

                e.GetComponent<Renderer>().material.color = c;

                Papillons.Add(s);
            }
        }
    }
}
