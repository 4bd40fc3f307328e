/*
 * Shows and hides the microphone options panel and keeps its labels in step with the persisted
 * settings. OpenScreen toggles the panel; opening refreshes the calibration panels and activation
 * text and resets the calibration component. SwitchMicrophoneActive flips the stored flag, then
 * refreshes.
 */
using UnityEngine;
using UnityEngine.UI;


public class Z_MicrophoneOptionScreen : MonoBehaviour {

    Z_MainOptions main_options;

    public GameObject microphoneScreen;

    public GameObject panelCalibrated;
    public GameObject panelNotCalibrated;

    public TextMesh ActivateButtonText;

    public H_MicrophoneCalibrage microphoneCalibrage;

    public Text microphoneStatusText;

    // Use this for initialization
    void Start () {
        main_options = GameObject.Find("MAINOPTIONS").GetComponent<Z_MainOptions>();
        // If the screen starts visible, the toggle hides it, so it always begins closed; a
        // MAINOPTIONS object must exist for main_options.
        if (microphoneScreen.activeSelf) {
            // ON FERME
            OpenScreen();
        }
    }
    
    // Update is called once per frame
    void Update () {
    }

    public void OpenScreen() {
        if (microphoneScreen.activeSelf) {
            microphoneScreen.SetActive(false);
        } else {
            microphoneScreen.SetActive(true);
            UpdateScreen();
            microphoneCalibrage.Reset();
        }
    }

    public void UpdateScreen() {
        if (main_options.MicrophoneCalibrated) {
            panelCalibrated.SetActive(true);
            panelNotCalibrated.SetActive(false);
        } else {
            panelCalibrated.SetActive(false);
            panelNotCalibrated.SetActive(true);
        }

        ActivateButtonText.text = (main_options.MicrophoneActivated) ? "Actif" : "Inactif";

        microphoneStatusText.text = "micro : " + ((main_options.MicrophoneActivated) ? "ON" : "OFF");

    }

    public void SwitchMicrophoneActive() {
        main_options.MicrophoneActivated = !main_options.MicrophoneActivated;
        UpdateScreen();
    }
}
