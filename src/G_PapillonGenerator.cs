/*
 * Releases a butterfly particle where a touch ray hits QuadCollision, placed at that point in this
 * object's local space. EmitPapillon builds each particle by hand from the emitter's start colour,
 * size and lifetime, adding random tilt, velocity and lifetime. It skips emission while 10 or more
 * particles are alive.
 */
using UnityEngine;

public class G_PapillonGenerator : MonoBehaviour {

    public GameObject QuadCollision;

    ParticleSystem emitter;

    // Use this for initialization
    void Start () {
        emitter = GetComponent<ParticleSystem>();
    }
	
	// Update is called once per frame
	void Update () {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                // Construct a ray from the current touch coordinates
                Ray r = Camera.main.ScreenPointToRay(touch.position);
                // Create a particle if hit
                RaycastHit info;
                if (Physics.Raycast(r, out info))
                {
                    Debug.Log("RAYCAST HIT = " + info.point.x + " / " + info.point.y + " / " + info.point.z);
                    if (info.collider.gameObject == this.QuadCollision.gameObject)
                    {

                        EmitPapillon(this.transform.InverseTransformPoint(info.point));

                    }




                }
            }
        }

	}
    void EmitPapillon(Vector3 pos)
    {
        if (emitter.particleCount < 10)
        {
            ParticleSystem.Particle particle = new ParticleSystem.Particle();
            particle.color = (Color32)emitter.startColor;
            particle.position = pos;
            particle.rotation = Random.Range(-70f, 70f);

            particle.size = emitter.startSize;
            // X and Y speeds are random in either direction, while Z speed is always 1 to 3, so
            // particles move toward positive Z.
            particle.velocity = new Vector3(Random.Range(-4f, 4f), Random.Range(-4f, 4f), Random.Range(1f, 3f));
            // The 4 to 6 second remaining lifetime is set apart from startLifetime, which keeps
            // the emitter's value.
            particle.remainingLifetime = Random.Range(4f, 6f);
            particle.startLifetime = emitter.startLifetime;

            emitter.Emit(particle);
        }
    }
}
