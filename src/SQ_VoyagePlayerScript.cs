/*
 * Flies the player forward in its parent's space, steering from a camera tilt value, and turns it
 * back automatically once it strays more than 50 units from the centre, returning control only
 * under 48. At start it scatters randomly chosen flower and padlocked-flower prefabs over a disc,
 * each given the camera to face. Every two seconds it reads the manager's released flags to show
 * or hide the flowers, sun, butterflies and their padlocks. Flowers report collisions back, and
 * once the butterfly is released an explosion in a random palette colour is played.
 */
using System.Collections.Generic;
using UnityEngine;

public class SQ_VoyagePlayerScript : MonoBehaviour {

    public SQ_Global_Manager SQ_MANAGER;

    public GetCameraTargetAngleScript CamAngleScript;
    public GameObject camera;
    private Vector3 smoothPosition;


    /// <summary>
    /// Shift register of the last seven camera-relative positions, oldest at index 0, seeded with
    /// the start position in Start.
    /// </summary>
    Vector3[] smoothPositions = new Vector3[7];
    public Transform targetLookAt;

    Vector3 initialPosition;
    Vector3 cameraInitialLocalPosition;
    Vector3 cameraInitialPosition;
    Quaternion cameraInitialRotation;

    public GameObject stageFloor;
    public GameObject transparentScreen;

    private float distanceMax = 50f; // distance max avant réorientation
    private float distanceSafe = 48f;


    private float autoRotateSpeed = 2f;
    private float autoRotateAngle = 45f;
    /// <summary>
    /// Far in the past so the one-second blends in Update are already finished on the first frames.
    /// </summary>
    private float autoRotationBeginTime = -50f;
    private float autoRotationEndingTime = -50f;
    private bool autoRotationActivated = false;

    private float playerSpeed = 4;

    public List<Color> colors = new List<Color>();

    public ParticleSystem explosionPS;

    [Header("Calques")]
    public GameObject playerPapillon;
    public GameObject fleurs;
    public GameObject soleil;
    public GameObject papillons;
    public GameObject cadenasFleurs;
    public GameObject cadenasSoleil;
    

    private float nextCheckTime = 0;
    private Material screenMat;

    public float GlobalYRotation = 0f;


    // Use this for initialization
    void Start () {
        initialPosition = transform.position;
        cameraInitialLocalPosition = camera.transform.localPosition;
        cameraInitialPosition = camera.transform.position;
        cameraInitialRotation = camera.transform.rotation;
        for (int i = 0; i < smoothPositions.Length; i++) {
            smoothPositions[i] = initialPosition;
        }
        smoothPosition = initialPosition;
        screenMat = transparentScreen.GetComponent<Renderer>().material;

        PopulateFlowers();
        PopulateCadenasFlowers();
    }

    void PopulateFlowers() {
        int nbFlower = 100;
        float range = 80f;
        float size;

        int r;

        for (int i = 0; i < nbFlower; i++) {
            // Integer Random.Range excludes the upper bound, so prefab variants 1 to 4 are loaded.
            r = UnityEngine.Random.Range(1, 5);
            GameObject go = Instantiate(Resources.Load("SQ2017/Voyage/Prefabs/SQ_Voyage_Fleur" + r, typeof(GameObject)) as GameObject);
            go.transform.SetParent(fleurs.transform);
            go.GetComponent<SQ_Voyage_Flower>().camera = camera.transform;
            go.GetComponent<SQ_Voyage_Flower>().voyage_player = this;
            size = Random.Range(2f, 3f);
            go.transform.localScale = new Vector3(size, size * 4f, size);
            // Starts about 113 units from the centre so the rejection loop draws at least once;
            // points in the 160x160 square are retried until they fall inside the 80-unit disc.
            Vector3 randomPos = new Vector3(range, 0f, range);
            while (Vector3.Distance(Vector3.zero, randomPos) > range) {
                // Height rises with size so bigger flowers sit higher: a size of 2.5 gives y = -2.
                randomPos = new Vector3(Random.Range(-range, range), -7f + size * 2f, Random.Range(-range, range));
            }
            go.transform.localPosition = randomPos;
        }
    }

    void PopulateCadenasFlowers() {
        int nbFlower = 50;
        float range = 80f;
        float size;

        int r;

        for (int i = 0; i < nbFlower; i++) {
            r = UnityEngine.Random.Range(1, 5);
            GameObject go = Instantiate(Resources.Load("SQ2017/Voyage/Prefabs/SQ_Voyage_CadenasFleur" + r, typeof(GameObject)) as GameObject);
            go.transform.SetParent(cadenasFleurs.transform);
            go.GetComponent<SQ_Voyage_CadenasFlower>().camera = camera.transform;
            size = Random.Range(2f, 3f);
            go.transform.localScale = new Vector3(size, size * 4f, size);
            Vector3 randomPos = new Vector3(range, 0f, range);
            while (Vector3.Distance(Vector3.zero, randomPos) > range) {
                randomPos = new Vector3(Random.Range(-range, range), -7f + size * 2f, Random.Range(-range, range));
            }
            go.transform.localPosition = randomPos;
        }
    }

    Vector3 GetPosInCercle(float rayon) {
        // The seed point lies r·√2 away, so for a positive radius at least one draw is made on the
        // XZ plane.
        Vector3 randomPos = new Vector3(rayon, rayon, 0f);
        while (Vector3.Distance(Vector3.zero, randomPos) > rayon) {
            randomPos = new Vector3(Random.Range(-rayon, rayon), 0f, Random.Range(-rayon, rayon));
        }
        return randomPos;
    }

    // Update is called once per frame
    void Update () {

        CheckReleased();

        if (CamAngleScript != null ) {

            // SET REAL TRANSFORM
            for (int i = 0; i < smoothPositions.Length - 1; i++) {
                smoothPositions[i] = smoothPositions[i + 1];
            }
            smoothPositions[smoothPositions.Length - 1] = CamAngleScript.CameraRelativePosition;
            float cameraTiltZ = CamAngleScript.CameraTiltZ;

            // Before the butterfly is released the player moves at a fifth of playerSpeed, 0.8
            // units per second instead of 4.
            if (!SQ_MANAGER.butterflyReleased) transform.Translate(0f, 0f, playerSpeed * Time.deltaTime / 5.0f, Space.Self);
                else transform.Translate(0f, 0f, playerSpeed * Time.deltaTime, Space.Self);
            float distanceFromCenter = Vector3.Distance(Vector3.zero, transform.localPosition);

            if (!autoRotationActivated) {
                // Hysteresis: rotation starts beyond 50 units and stops only under 48, so the
                // player does not toggle every frame near the boundary.
                if (distanceFromCenter > distanceMax) { // EN AUTOROTATION
                    autoRotationActivated = true;
                    autoRotationBeginTime = Time.time;
                    // Turns toward the side where the target lies: a target at negative local x
                    // gives +30, otherwise -30.
                    if (transform.InverseTransformPoint(targetLookAt.position).x < 0f) {
                        autoRotateAngle = 30f;
                    } else {
                        autoRotateAngle = -30f;
                    }
                }
            }

            Vector3 targetRelativePosition = transform.InverseTransformPoint(targetLookAt.position);
            float angle = Mathf.Atan2(targetRelativePosition.x, targetRelativePosition.z); // angle  forward Camera et objectif
            // The turn scales with how far the heading is from the target: facing it gives 0, 90
            // degrees off gives ±15, facing away gives the full ±30.
            float customAngle = Mathf.Lerp(0, autoRotateAngle, Mathf.Abs(angle / Mathf.PI)); // plus on se rapproche de la direction à rejoindre,  

            if (autoRotationActivated) {
                if (Vector3.Distance(Vector3.zero, transform.localPosition) < distanceSafe) {
                    autoRotationActivated = false;
                    autoRotationEndingTime = Time.time;
                }
            } else {
                // Manual steering is capped at ±30 degrees, the same range as auto-rotation.
                if (cameraTiltZ > 30f) cameraTiltZ = 30f;
                if (cameraTiltZ < -30f) cameraTiltZ = -30f;
            }

            float rotateAngle;
            if (autoRotationActivated) {
                if (Time.time -autoRotationBeginTime < 1f) {
                    // For one second after auto-rotation starts the angle blends from the clamped
                    // tilt to the target-seeking angle, and the reverse for one second after it
                    // ends, avoiding a jump.
                    rotateAngle = Mathf.Lerp(Mathf.Clamp(cameraTiltZ, -30f, 30f), customAngle, Time.time - autoRotationBeginTime);
                } else {
                    rotateAngle = customAngle;
                }
            } else {
                if (Time.time -autoRotationEndingTime < 1f) rotateAngle = Mathf.Lerp(customAngle, cameraTiltZ, Time.time - autoRotationEndingTime);
                else rotateAngle = cameraTiltZ;
            }

            // Rotation 
            GlobalYRotation -= rotateAngle * 4.0f * Time.deltaTime;

            // Yaw accumulates at four times the angle per second, e.g. 30 gives 120 degrees per
            // second; the body rolls by twice the angle, the camera gets the opposite roll and a
            // sideways shift of -0.025 units per degree (-0.75 at 30).
            transform.localRotation = Quaternion.Euler(0f, GlobalYRotation,  rotateAngle * 2f);
            camera.transform.localRotation = Quaternion.Euler(0f, 0f, rotateAngle * -2.0f);
            camera.transform.localPosition = cameraInitialLocalPosition + new Vector3(rotateAngle * -0.025f, 0f, 0f);

        }
    }

    public void CollideWithFlower(SQ_Voyage_Flower fleur) {
        if (SQ_MANAGER.butterflyReleased) {
            Vector3 pos = fleur.gameObject.transform.position;
            // Raises the explosion to 0.375 of the flower's vertical scale above its pivot: a size
            // 2 flower has scale y 8, so 3 units up.
            pos.y += fleur.gameObject.transform.localScale.y *0.375f;

            explosionPS.startColor = GetNewColor();
            explosionPS.transform.position = pos;
            explosionPS.Play();

            SQ_MANAGER.PlaySoundTEST();
        }
    }

    private Color GetNewColor() {
        // Needs a non-empty colors list, otherwise index 0 is out of range.
        return colors[Random.Range(0, colors.Count)];
    }

    void CheckReleased() {
        // Polls the manager at most every two seconds; each padlock is shown exactly while its
        // layer is still locked.
        if (Time.time > nextCheckTime) {
            if (SQ_MANAGER.sunReleased) {
                transparentScreen.SetActive(false);
            } else {
                // While the sun is locked, a mostly opaque dark-blue screen covers the view.
                screenMat.color = new Color(0.04f, 0.08f, 0.16f, 0.9f);
                transparentScreen.SetActive(true);
            }
            fleurs.SetActive(SQ_MANAGER.flowerReleased);
            soleil.SetActive(SQ_MANAGER.sunReleased);
            papillons.SetActive(SQ_MANAGER.butterflyReleased);

            cadenasSoleil.SetActive(!SQ_MANAGER.sunReleased);
            cadenasFleurs.SetActive(!SQ_MANAGER.flowerReleased);

            playerPapillon.SetActive(SQ_MANAGER.butterflyReleased);

            nextCheckTime = Time.time + 2f;
        }
    }
}
