/*
 * Measures microphone loudness from the output of a muted, looping AudioSource fed by the last
 * listed device, restarting the recording every second. The raw mean absolute level is scaled by
 * sensitivity, then reduced by a fraction of the peak sample depending on the
 * MicrophoneSensitivity band in MainOptions. The result is clamped to the range 0 to 50.
 */
using UnityEngine;
using UnityEngine.UI;
 
[RequireComponent(typeof(AudioSource))]
 
public class H_MicrophoneInput_old : MonoBehaviour
{
    public float sensitivity = 100.0f;      // gain en entrée
    public float loudness;                  // son en entrée
    private float maxVolume;                // volume max depuis le lancement du micro

    public Z_MainOptions MainOptions;
    public GameObject UIIndicator;          // pour afficher des infos     
        

    // 1ere version
    private float TimeBeforeRestartRecording = 1.0f;       // 1 sec avant de relancer
    private float currentTimeBeforeRestartRecording = 1.0f;    // forçage de relance du premier micro
    public int NBRestartSound;

    void RestartRecording()
    {
        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().clip = Microphone.Start(Microphone.devices[(Microphone.devices.Length - 1)], true, 10, 44100);
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().mute = true;
        // Waits until the device has produced samples before playback begins, one second at most
        // so that a busy device cannot freeze the game.
        float waitEnd = Time.realtimeSinceStartup + 1f;
        while (Microphone.GetPosition(Microphone.devices[(Microphone.devices.Length - 1)]) <= 0 && Time.realtimeSinceStartup < waitEnd)
        { }

        GetComponent<AudioSource>().Play();
        NBRestartSound++;
        currentTimeBeforeRestartRecording = TimeBeforeRestartRecording;
    }

    void Start()
    {
        GetComponent<AudioSource>().clip = Microphone.Start(Microphone.devices[(Microphone.devices.Length - 1)], true, 10, 44100);
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().mute = true;
        float waitEnd = Time.realtimeSinceStartup + 1f;
        while (Microphone.GetPosition(Microphone.devices[(Microphone.devices.Length - 1)]) <= 0 && Time.realtimeSinceStartup < waitEnd)
        { }

        GetComponent<AudioSource>().Play();
    }

    void Update()
    {
        // 1ere version
        currentTimeBeforeRestartRecording -= Time.deltaTime;
        if (currentTimeBeforeRestartRecording < 0)
        {
            RestartRecording();
        }

        // Base value used whenever MicrophoneSensitivity falls in none of the bands below, for
        // example exactly 0.5, above 1 or below 0.
        loudness = GetAveragedVolume() * sensitivity;
        if (MainOptions.MicrophoneSensitivity == 1.0f)
        {
            loudness = GetAveragedVolume() * sensitivity;
        }
        if (MainOptions.MicrophoneSensitivity > 0.5f && MainOptions.MicrophoneSensitivity < 1.0f)
        {
            // Example with sensitivity 100 and maxVolume 0.5: a mean level of 0.1 gives 10 - 5 = 5
            // in this band, while the band below subtracts 10 and gives 0.
            loudness = GetAveragedVolume() * sensitivity - (maxVolume * sensitivity / 10.0f);
        }
        if (MainOptions.MicrophoneSensitivity > 0.0f && MainOptions.MicrophoneSensitivity < 0.5f)
        {
            loudness = GetAveragedVolume() * sensitivity - (maxVolume * sensitivity / 5.0f);
        }

        if (MainOptions.MicrophoneSensitivity == 0.0f)
        {
            loudness = 0;
        }

        // Clamps the result into 0 to 50 after the subtraction, which can go negative.
        if (loudness > 50)
        {
            loudness = 50;
        }
        if (loudness < 0)
        {
            loudness = 0;
        }
    }
    private float GetAveragedVolume()
    {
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
        // Returns the mean absolute sample; unlike H_MicrophoneInput it is not multiplied by 1000,
        // and scaling comes from sensitivity in Update.
        return a / 256;
    }
}
