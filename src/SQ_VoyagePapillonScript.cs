/*
 * Flips the Animator's "fly" boolean whenever a per-frame countdown runs out, then draws a fresh
 * random duration for the new state.
 */
using EasyAR;
using UnityEngine;

public class SQ_VoyagePapillonScript : MonoBehaviour
{
    private float lastCollisionTime;
    private Animator animator;
    private float timeToWaitBetween2Collisions = 1f;

    /// <summary>
    /// Seconds left before the next flip; the first flip comes after half a second.
    /// </summary>
    private float waitToChangeAnim = 0.5f;

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    private void Update()
    {
        waitToChangeAnim -= Time.deltaTime;
        if (animator != null && waitToChangeAnim < 0)
        {
            // The range is chosen by the state being left but times the state being entered:
            // leaving flight gives 0.5–2 s of rest, and leaving rest gives 0.5–3 s of flight.
            if (animator.GetBool("fly"))
            {
                waitToChangeAnim = Random.Range(0.5f, 2f);
            }
            else
            {
                waitToChangeAnim = Random.Range(0.5f, 3f);
            }

            animator.SetBool("fly", !animator.GetBool("fly"));
        }
    }

    private void OnTriggerEnter(Collider col)
    {
    }
}
