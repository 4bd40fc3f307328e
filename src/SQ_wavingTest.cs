/*
 * Makes a mesh ripple by giving vertices small random target offsets in X and Y and easing the
 * live vertices toward those targets every frame. A per-second rate decides how many vertices get
 * new targets each frame, a mouse click re-randomises all of them at four times the intensity, and
 * changing intensity rescales existing offsets.
 */
using UnityEngine;

public class SQ_wavingTest : MonoBehaviour {
    public float test;
    Mesh mesh;
    Vector3[] initialVertices;
    Vector3[] vertices;
    Vector3[] normals;
    Vector3[] targets;

    bool initialized;

    public float intensity = 0.5f;
    float oldIntensity = 0.5f;
    public float speed = 1;
    public float nbPointsChangesPerSecond = 10f;
    float rangeMin = -0.01f;
    float rangeMax = 0.01f;

    // Use this for initialization
    void Start () {
        mesh = GetComponent<MeshFilter>().mesh;

        // Each mesh.vertices read returns a new array, so the rest pose, the animated copy and the
        // targets are independent.
        initialVertices = mesh.vertices;
        vertices = mesh.vertices;
        normals = mesh.normals;
        targets = mesh.vertices;
    }

    void Randomize(int i) {
        targets[i] = initialVertices[i] + new Vector3(Random.Range(rangeMin, rangeMax), Random.Range(rangeMin, rangeMax), 0) * intensity;

        // Border vertices of the unit quad keep their edge coordinate so the outline does not
        // move; other targets are clamped into [-0.5, 0.5].
        if (initialVertices[i].x == -0.5f) targets[i].x = -0.5f;
        if (initialVertices[i].x == +0.5f) targets[i].x = +0.5f;
        if (initialVertices[i].y == -0.5f) targets[i].y = -0.5f;
        if (initialVertices[i].y == +0.5f) targets[i].y = +0.5f;

        if (targets[i].x < -0.5f) targets[i].x = -0.5f;
        if (targets[i].x > +0.5f) targets[i].x = +0.5f;
        if (targets[i].y < -0.5f) targets[i].y = -0.5f;
        if (targets[i].y > +0.5f) targets[i].y = +0.5f;
        // Vertices sharing a position get the same target so the surface does not tear at seams;
        // this costs a pass over all vertices per call.
        for (int j = 0; j < initialVertices.Length; j++) {
            if (j!= i) {
                if (initialVertices[i] == initialVertices[j]) {
                    targets[j] = targets[i];
                }
            }
        }
    }

    void updateIntensity() {
        for (int i =0;i< targets.Length;i++) {
            // Rescales the existing offset: 0.004 at intensity 0.5 becomes 0.008 at 1; Update
            // skips this when oldIntensity is 0, avoiding a division by zero.
            targets[i] = ((targets[i] - initialVertices[i]) / oldIntensity) * intensity + initialVertices[i];
        }
    }

    void Shake() {
        float temp = intensity;
        intensity *= 4f;
        for (int i = 0; i < targets.Length; i++) {
            Randomize(i);
        }
        intensity = temp;
    }
    // Update is called once per frame
    void Update () {

        if (Input.GetMouseButtonDown(0)) {
            Shake();
        }

        if (intensity != oldIntensity && oldIntensity != 0) {
            updateIntensity();
        }
        oldIntensity = intensity;


        Vector3 addit = new Vector3(test, 0, 0);

        float localNbPointsChangesPerSecond = nbPointsChangesPerSecond * Time.deltaTime;
        int localNbPointsChangesPerSecond_Int = Mathf.FloorToInt(localNbPointsChangesPerSecond);
        // The fractional part becomes a probability: 10 changes per second at 0.016 s gives 0.16,
        // so no whole change and a 16% chance of one.
        localNbPointsChangesPerSecond -= localNbPointsChangesPerSecond_Int;
        if (Random.Range(0f, 1f) < localNbPointsChangesPerSecond) {
            localNbPointsChangesPerSecond_Int += 1;
        }

        for (int r = 0; r < localNbPointsChangesPerSecond_Int; r++) {
            Randomize(Random.Range(0, vertices.Length));
        }



        for (int i = 0; i < vertices.Length; i++) {
            vertices[i] = Vector3.Lerp(vertices[i], targets[i] + addit, speed * Time.deltaTime);

        }
        
        mesh.vertices = vertices;

        

    }
}
