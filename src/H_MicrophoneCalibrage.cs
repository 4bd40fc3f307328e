/*
 * Runs a four-second microphone calibration when this object is touched. For two seconds it
 * samples the rolling loudness from H_MicrophoneInput while the user stays silent, then for two
 * seconds while they blow. If the loudest blow sample beats five times the loudest silent sample,
 * it stores the midpoint between them as the blow threshold in the shared options. Otherwise it
 * disables and uncalibrates the microphone. Calibrate runs every frame and also shows the live
 * loudness.
 */
using UnityEngine;
using System.Collections.Generic;


public class H_MicrophoneCalibrage : MonoBehaviour
{
    private H_MicrophoneInput _microphone;
   
    public Z_MicrophoneOptionScreen microphoneOptionScreen;

    public bool inCalibrage;
    public TextMesh texteInfo;

    public TextMesh texteInfoDirectes;
    private float dureeTestUnitaire = 2.0f;
    private float debutSilence;
    private float debutSouffle;
    private float finCalibrage;


    private List<float> silenceLoudnessValues = new List<float>();
    private List<float> souffleLoudnessValues = new List<float>();

    // Use this for initialization
    void Start ()
    {
        // Requires a scene object named MICROPHONE carrying H_MicrophoneInput, which supplies
        // averageLoudness and the shared MainOptions.
        _microphone = GameObject.Find("MICROPHONE").GetComponent<H_MicrophoneInput>();                
        inCalibrage = false;
    }

    // Update is called once per frame
    void Update ()
    {
        //detect if user touched the object from touchscreen		
        
        for (int i=0; i< Input.touches.Length; i++)
        {
            // Only the first collider hit by the ray counts, so another collider in front of this
            // object blocks the touch.
            if (Input.touches[i].phase == TouchPhase.Began)
            {
                Ray ray = Camera.main.ScreenPointToRay(
                new Vector3(Input.touches[i].position.x, Input.touches[i].position.y, 0));

                RaycastHit hit;

                //if fingers position is correct, proceed to raycast action
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject == this.gameObject)
                    {
                        TaskOnClick();
                    }
                }
            }
        }        
        Calibrate();
    }

    public void Reset()
    {
        texteInfo.text = "-";
    }

    public void Calibrate()
    {        
        // Rounds the live reading to three decimals, for example 0.12345 becomes 0.123.
        texteInfoDirectes.text = "micro = " + Mathf.Round(_microphone.averageLoudness * 1000) / 1000;
        if(inCalibrage)
        {           
            // Needed because H_MicrophoneInput.Update zeroes loudness whenever MicrophoneActivated
            // is false, which would leave both sample lists full of zeros.
            _microphone.MainOptions.MicrophoneActivated = true; // on mets à true pour permettre la visualisation du son dans le calibrage
                                                                // (même si il est désactivé dans le jeu, pour ne pas pertuber le blow du sol)
            if (Time.time < debutSouffle)
            {
                silenceLoudnessValues.Add(_microphone.averageLoudness);
                texteInfo.text = "Ne faite pas de bruit (pendant 2 secondes)";
            }
            // Strictly after the switch time, so a frame landing exactly on debutSouffle is
            // recorded in neither list; the blow phase keeps sampling until the frame that
            // evaluates.
            if (Time.time > debutSouffle)
            {
                souffleLoudnessValues.Add(_microphone.averageLoudness);
                texteInfo.text = "Soufflez sur l'appareil (pendant 2 secondes) ";
            }
            if (Time.time > finCalibrage)
            {
                float loudnessMax =  0;
                foreach (float f in silenceLoudnessValues)
                {
                    if(f > loudnessMax)
                    {
                        loudnessMax = f;
                    }
                }

                float soufflesMax = 0;
                foreach (float f in souffleLoudnessValues)
                {
                    if (f > soufflesMax)
                    {
                        soufflesMax = f;
                    }
                }

                // Example: a silence maximum of 0.4 and a blow maximum of 3.0 pass (3.0 > 2.0) and
                // set the threshold to 1.7. If the silence maximum is 0, any positive blow passes.
                if (soufflesMax > loudnessMax*5)
                {
                    texteInfo.text = "Calibrage terminé avec succès\n(min = "+loudnessMax+" / max = "+soufflesMax+")";
                    Debug.Log("CONFIG MICROPHONE : min = " + loudnessMax + " / max = " + soufflesMax);

                    _microphone.MainOptions.MicrophoneBlowThreshold = (soufflesMax + loudnessMax)/2;
                    // On success MicrophoneActivated remains true from the calibration pass.
                    _microphone.MainOptions.MicrophoneCalibrated = true;
                    
                }
                else
                {
                    texteInfo.richText = true;
                    texteInfo.text = "Calibrage non valide, il y a peut-être trop de bruit,\nou vous n'avez peut-être pas soufflé suffisamment fort.\nVeuillez recommencer le calibrage.";
                    texteInfo.text += "\nle micro est désactivé et non calibré";
                    _microphone.MainOptions.MicrophoneActivated = false;
                    _microphone.MainOptions.MicrophoneCalibrated = false;
                }

                // Clearing the flag ends sampling, so the evaluation runs only once per
                // calibration before the option screen is refreshed.
                inCalibrage = false;
                microphoneOptionScreen.UpdateScreen();                                
            }
        }
    }

    void TaskOnClick()
    {
        // A touch during a running calibration is ignored, so the timeline cannot be restarted
        // midway.
        if(inCalibrage == false)
        {            
            inCalibrage = true;
            debutSilence = Time.time;
            debutSouffle = debutSilence + dureeTestUnitaire;
            finCalibrage = debutSilence + dureeTestUnitaire * 2;
            silenceLoudnessValues.Clear();
            souffleLoudnessValues.Clear();
        }
    }
}
