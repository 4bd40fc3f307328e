/*
 * Runs a maze scene in which a ball follows a path: its speed decays over time and is recharged by
 * touching the ball or by a detected blow on the microphone. While the scene object is active,
 * Update averages the camera's horizontal angle over recent frames to slide the scene sideways. It
 * then runs either the play step or, once the ball passes waypoint 24, a timed finish. The finish
 * lowers and tilts the scene, launches a ball, bursts it into a flower, sets the global
 * flowerReleased flag, raises the scene again and resets at 25 seconds.
 */
using UnityEngine;

public class SQ_Labyrinthe_MANAGER : MonoBehaviour
{
    public SQ_Global_Manager SQ_MANAGER;
    H_MicrophoneInput _microphone;
    public GameObject   labySceneDeFace;
    /// <summary>
    /// Speed handed to the path mover; it drops by ballSlowingDownSpeed per second and is clamped
    /// at zero.
    /// </summary>
    public float ballSpeed;
    public float ballMaxSpeed = 10f;
    public float ballSlowingDownSpeed = 3f;
    public MoveOnPathScript ball;
    public Transform ballToRoll;
    public ParticleSystem ballParticleSys;
    /// <summary>
    /// Emission handle whose rate is set from ballSpeed every play frame.
    /// </summary>
    ParticleSystem.EmissionModule emissionMod;
    float particleMax = 10f;

    public Animator openingAnimator;
    
    public GameObject explosionBall;
    public ParticleSystem explosion;
    public GameObject flower;
    Material flowerMat;

    GetCameraTargetAngleScript camAngle;
    /// <summary>
    /// Holds the last smoothNB angle samples, oldest first; their mean damps camera jitter.
    /// </summary>
    float[] smoothAngles;
    int smoothNB = 5;
    float smoothHorizontalAngle;

    /// <summary>
    /// Built up by the finish sequence and written to the scene transform on every active frame; x
    /// always comes from the smoothed angle.
    /// </summary>
    Vector3 labySceneLocalPosition;
    Vector3 labySceneLocalRotation;

    bool isFinishMode;
    /// <summary>
    /// Set four seconds in the past when the finish starts, so the first timed phase (after 5 s)
    /// begins about one second later.
    /// </summary>
    float finishModeBeginTime;

    void Start ()
    {
        // Needs a scene object named MICROPHONE that carries H_MicrophoneInput.
        _microphone = GameObject.Find("MICROPHONE").GetComponent<H_MicrophoneInput>();
        isFinishMode = false;

        camAngle = GetComponent<GetCameraTargetAngleScript>();
        smoothAngles = new float[smoothNB];
        // Fills every slot with the current angle so the first averages are not pulled toward
        // zero.
        for (int i = 0; i < smoothNB; i++) smoothAngles[i] = (float)camAngle.HorizontalAngle;

        emissionMod = ballParticleSys.emission;
        flowerMat = flower.GetComponent<Renderer>().material;

        // Reset puts the ball at waypoint 0; speed then starts at maximum so the ball rolls at
        // once.
        Reset();
        ballSpeed = ballMaxSpeed;
    }
    void Update ()
    {
        if (labySceneDeFace.activeSelf)
        {
            float temp = (float)camAngle.HorizontalAngle;
            // Shifts samples one slot toward the front, dropping the oldest, then stores the
            // newest at the end.
            for (int i = 0; i < smoothNB-1; i++) smoothAngles[i] = smoothAngles[i+1];
            smoothAngles[smoothNB-1] = temp;

            // temp already holds the newest sample, so adding the first four gives the sum of all
            // five; samples 10, 10, 10, 10, 20 average 12.
            for (int i = 0; i < smoothNB-1; i++) temp += smoothAngles[i];
            smoothHorizontalAngle = (temp / smoothNB);

            // A smoothed angle of 30 shifts the scene 3 units along local x.
            labySceneLocalPosition.x = smoothHorizontalAngle / 10f;
            labySceneDeFace.transform.localPosition = labySceneLocalPosition;
            labySceneDeFace.transform.localRotation = Quaternion.Euler(labySceneLocalRotation);

            // Position and rotation are applied before this call, so offsets changed inside it
            // show on the next frame.
            if (isFinishMode) UpdateFinish();
            else UpdateStandart();
        }
    }

    /// <summary>
    /// Returns every element to its starting state and clears isFinishMode, so play resumes; called
    /// from Start and 25 s into the finish.
    /// </summary>
    void Reset()
    {
        ball.SetOntWayPointPosition(0);
        ball.gameObject.SetActive(true);
        ballParticleSys.Play(true);
        isFinishMode = false;
        ballToRoll.gameObject.SetActive(true);
        openingAnimator.SetBool("open", false);
        openingAnimator.SetBool("close", false);
        explosionBall.SetActive(false);
        explosion.Stop(true);
        explosion.gameObject.SetActive(false);
        flower.SetActive(false);
        flowerMat.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Time windows measured from finishModeBeginTime: 5–10 s lowers and tilts the scene, 10–11.5 s
    /// throws the ball up, 11.5–14 s turns it into the flower, 20–25 s raises the scene while
    /// fading the flower, and after 25 s everything resets.
    /// </summary>
    void UpdateFinish()
    {
        if (Time.time > finishModeBeginTime+5f && Time.time < finishModeBeginTime+10f)
        {
            float   f   = (Time.time - finishModeBeginTime-5f)/5f;
            // Sine over a quarter period eases the motion, and cubing it keeps the start slow;
            // halfway, f = 0.707^3 ≈ 0.35.
            f = Mathf.Pow(Mathf.Sin(f*Mathf.PI/2f),3);
            labySceneLocalPosition.y = Mathf.Lerp(0f, -7f, f);
            labySceneLocalPosition.z = Mathf.Lerp(0f, -2f, f);
            labySceneLocalRotation.x = Mathf.Lerp(0f, 30f, f);
        }
        if (Time.time > finishModeBeginTime+10f && Time.time < finishModeBeginTime+11.5f)
        {
            // The ball's active state works as a once-only guard for the launch sound.
            if(!explosionBall.activeSelf) {
                explosionBall.gameObject.SetActive(true);
                SQ_MANAGER.PlaySound_SQ_LabyrintheBallLaunched();
            }


            float   f   = (Time.time - finishModeBeginTime-10f)/1.5f;
            // Gives an arc over normalized time 0..1: height -1 at 0, a peak of 10.3 at 0.7, and
            // about 7.8 at 1.
            f = Mathf.Sin(f*Mathf.PI/1.4f)*11.3f - 1f;
            explosionBall.transform.localPosition = new Vector3(0f, f, 0f);
        }
        if (Time.time > finishModeBeginTime+11.5f && Time.time < finishModeBeginTime+14f)
        {
            // The explosion's active state makes the sound, flag and flower setup run once; Reset
            // deactivates it again.
            if (!explosion.gameObject.activeSelf)
            {
                SQ_MANAGER.PlaySound_SQ_FlowersReleased();
                SQ_MANAGER.flowerReleased = true;
                explosionBall.gameObject.SetActive(false);
                explosion.gameObject.SetActive(true);
                explosion.Play();
                flower.SetActive(true);
                flowerMat.color = new Color(1f, 1f, 1f, 1f);
            }
        }
        if (Time.time > finishModeBeginTime+20f && Time.time < finishModeBeginTime+25f)
        {
            float   f   = (Time.time - finishModeBeginTime-20f)/5f;
            f = Mathf.Pow(Mathf.Sin(f*Mathf.PI/2f),3);
            labySceneLocalPosition.y = Mathf.Lerp(-7f, 0f, f);
            labySceneLocalPosition.z = Mathf.Lerp(-2f, 0f, f);
            labySceneLocalRotation.x = Mathf.Lerp(30f, 0f, f);
            // Flower alpha falls from 1 to 0 along the same eased curve as the scene motion.
            flowerMat.color = new Color(1f, 1f, 1f, 1f-f);

            // Sets the animator bools only on the first frame of this window.
            if (!openingAnimator.GetBool("close"))
            {
                openingAnimator.SetBool("open", false);
                openingAnimator.SetBool("close", true);
            }
        }
        if (Time.time > finishModeBeginTime+25f)
        {
            Reset();
        }

    }

    /// <summary>
    /// Forces the rest pose on every play frame: clears the finish offsets, turns an open animator
    /// into close, and hides the flower at zero alpha.
    /// </summary>
    void CheckAndResetElements()
    {
        labySceneLocalPosition.y = 0f;
        labySceneLocalPosition.z = 0f;
        labySceneLocalRotation.x = 0f;

        // close is cleared before open is checked, so after an open-to-close switch close stays
        // set for exactly one frame.
        if (openingAnimator.GetBool("close")) openingAnimator.SetBool("close", false);
        if (openingAnimator.GetBool("open"))
        {
            openingAnimator.SetBool("open", false);
            openingAnimator.SetBool("close", true);
        }

        flowerMat.color = new Color(1f, 1f, 1f, 0f);
        flower.SetActive(false);
    }

    void UpdateStandart()
    {
        CheckAndResetElements();
        
        // Past waypoint 24 the ball counts as arrived, and the finish sequence begins on this
        // frame.
        if (ball.CurrentWayPointID > 24)
        {
            isFinishMode = true;
            finishModeBeginTime = Time.time - 4f;
            // Zero speed stops the path mover while the finish plays.
            ball.speed = 0f;
            ballToRoll.gameObject.SetActive(false);
            ballParticleSys.Stop(false);
            openingAnimator.SetBool("open", true);
            return;
        }

        UpdateBall();
    }

    /// <summary>
    /// Decays speed, then refills it to ballMaxSpeed on a ball touch or blow, but only once speed
    /// is below half; with the defaults 10 and 3, a refill is accepted after about 1.7 s.
    /// </summary>
    void UpdateBall()
    {
        ballSpeed -= ballSlowingDownSpeed * Time.deltaTime;
        bool doRefresh = false;
        // Any touch, in any phase, whose ray first hits the ball counts.
        for(int i = 0; i < Input.touches.Length; ++i)
        {
            var t = Input.touches[i];
            Ray ray = Camera.main.ScreenPointToRay(t.position);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo))
            {
                if (hitInfo.collider.gameObject == ball.gameObject)
                {
                    doRefresh = true;
                }
            }

        }
        if (_microphone.UserBlowOnScreenDetected() == true)
        {
            doRefresh= true;
        }

        if (doRefresh == true && ballSpeed < ballMaxSpeed/2f)
        {
            SQ_MANAGER.PlaySound_SQ_LabyrintheBallTouched();
            ballSpeed = ballMaxSpeed;
        }

        // The clamp keeps emission rate, spin and path speed from going negative.
        if (ballSpeed < 0f) ballSpeed = 0f;
        // Emission grows with the square of speed: about 33.8 per second at speed 10, and 0.5 at
        // rest.
        emissionMod.rate = ballSpeed * ballSpeed / 3f + 0.5f; 
        // Spins the visible ball 100 degrees per second for each unit of speed, around local x.
        ballToRoll.transform.Rotate(ballSpeed * 100f * Time.deltaTime, 0f, 0f);
        ball.speed = ballSpeed;
    }
}
