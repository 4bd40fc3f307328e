/*
 * Captures the microphone into a looping AudioSource clip and turns the playing output into a
 * loudness value each frame. The raw loudness is forced to zero while MainOptions disables the
 * microphone, then averaged over the last 15 frames. H_MicrophoneCalibrage reads that average, and
 * UserBlowOnScreenDetected compares it with the calibrated threshold. A countdown requests a
 * recording restart, first after 10 seconds, then every 60.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
 
[RequireComponent(typeof(AudioSource))]
 
public class H_MicrophoneInput : MonoBehaviour
{
    public float sensitivity = 100.0f;      // gain en entrée
    public float loudness;                  // son en entrée
    private float maxVolume;                // volume max depuis le lancement du micro

    public Z_MainOptions MainOptions;
    public GameObject UIIndicator;          // pour afficher des infos     

    // horaire
    private float TimeBeforeRestartRecording = 60.0f;       // 1min (60sec) avant de relancer
    private float currentTimeBeforeRestartRecording = 10.0f;    // forçage de relance du premier micro
    public float averageLoudness;

    // moyenne
    private int nbOldValues = 15;
    List<float> oldValues = new List<float>();

    public bool isActive;
    public int NBRestartSound;

    void Start()
    {
        StartCoroutine("StartRecording");
    }

    void StartRecording()
    {
        isActive = false;
        // Records from the last device in Microphone.devices into a looping 10-second, 44100 Hz
        // clip.
        GetComponent<AudioSource>().clip = Microphone.Start(Microphone.devices[(Microphone.devices.Length-1)], true, 10, 44100);
        GetComponent<AudioSource>().loop = true;
        
        // Spins until the device has written samples, so playback starts with captured audio
        // instead of an empty clip; one second at most, so that a busy device cannot freeze the game.
        float waitEnd = Time.realtimeSinceStartup + 1f;
        while (Microphone.GetPosition(Microphone.devices[(Microphone.devices.Length - 1)]) <= 0 && Time.realtimeSinceStartup < waitEnd) { }

        GetComponent<AudioSource>().Play();
        isActive = true;
    }

    void RestartRecording()
    {
        isActive = false;
        NBRestartSound++;
        currentTimeBeforeRestartRecording = TimeBeforeRestartRecording;
        GetComponent<AudioSource>().Stop();
        StartRecording();
    }

    void Update()
    {        
        // The restart countdown is reset to 60 seconds only inside RestartRecording.
        currentTimeBeforeRestartRecording -= Time.deltaTime;
        if (currentTimeBeforeRestartRecording < 0)
        {
           StartCoroutine("RestartRecording");
        }

        if (isActive)
        {
            loudness = GetAveragedVolume();

            // on empeche les sons d'etre captés si désactivé
            if (!MainOptions.MicrophoneActivated)
            {
                loudness = 0;
            }

            // Keeps the window at 15 values so the average below is a rolling mean over recent
            // frames.
            while (oldValues.Count >= nbOldValues)
            {
                oldValues.RemoveAt(0);
            }
            oldValues.Add(loudness);

            averageLoudness = 0;
            for (int i = 0; i < oldValues.Count; i++)
            {
                averageLoudness += oldValues[i];
            }
            // Divides by the current count, so the average is correct during warm-up when fewer
            // than 15 frames exist.
            averageLoudness = averageLoudness / oldValues.Count;
        }


        if(UIIndicator != null)
        { 
            UIIndicator.GetComponent<Text>().text = "average loudness = " + averageLoudness.ToString("00.00")+
                    " / loudness : " + loudness.ToString("00.00") +
                    " Max = " + maxVolume.ToString("00.00");
        }
        
    }

    float GetAveragedVolume()
    {
        if(isActive)
        { 
            // Loudness is the mean absolute value of 256 output samples scaled by 1000, for
            // example a mean of 0.002 gives 2.0. maxVolume keeps the largest signed sample seen
            // and is never lowered.
            float[] data = new float[256];
            float a = 0;
            GetComponent<AudioSource>().GetOutputData(data, 0);
            foreach (float s in data)
            {
                if (s > maxVolume)
                {
                    maxVolume = s;
                }
                a += Mathf.Abs(s);
            }
            return a / 256 * 1000;         
        }
        return 0;
    }

    public bool UserBlowOnScreenDetected()
    {
        return averageLoudness > MainOptions.MicrophoneBlowThreshold;
    }
    
}
