/*
 * On frames when the microphone reports a blow, gives some live particles of this object's
 * ParticleSystem a random opaque colour and doubles their speed if it is under 10. Particles are
 * copied into a reused buffer, edited, and written back.
 */
using UnityEngine;

public class G_PapillonColorChanger : MonoBehaviour {

    ParticleSystem m_System;
    ParticleSystem.Particle[] m_Particles;
    H_MicrophoneInput _microphone;

    public float m_Drift = 0.01f;

    // Use this for initialization
    void Start () {
        _microphone = GameObject.Find("MICROPHONE").GetComponent<H_MicrophoneInput>();


    }
	
	// Update is called once per frame
	void Update () {
		
	}
    void LateUpdate()
    {
        InitializeIfNeeded();

        if (_microphone.UserBlowOnScreenDetected())
        {
            // GetParticles is allocation free because we reuse the m_Particles buffer between updates
            int numParticlesAlive = m_System.GetParticles(m_Particles);

            // Change only the particles that are alive
            for (int i = 0; i < numParticlesAlive; i++)
            {
                int randomVariable = Random.Range(0, 100);
                // Random.Range(0, 100) yields 0 to 99, so only 91 to 99 pass, about 9% per
                // particle per frame.
                if (randomVariable > 90)
                {
                    m_Particles[i].color = new Color32((byte)Random.Range(0, 255), (byte)Random.Range(0, 255), (byte)Random.Range(0, 255), 255);
                    // Doubling only below 10 caps growth: a speed of 3 goes to 6, then 12, then
                    // stays.
                    if (m_Particles[i].velocity.magnitude < 10)
                    {
                        m_Particles[i].velocity *= 2;
                    }
                    Debug.Log("velocity = " + m_Particles[i].velocity.magnitude);
                }

            }

            // Apply the particle changes to the Particle System
            m_System.SetParticles(m_Particles, numParticlesAlive);
        }
    }

    void InitializeIfNeeded()
    {
        if (m_System == null)
            m_System = GetComponent<ParticleSystem>();

        // The buffer is replaced whenever maxParticles exceeds its length, so GetParticles can
        // always fill it.
        if (m_Particles == null || m_Particles.Length < m_System.maxParticles)
            m_Particles = new ParticleSystem.Particle[m_System.maxParticles];
    }

}
