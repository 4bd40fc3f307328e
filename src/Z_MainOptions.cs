/*
 * Holds microphone settings as properties backed by PlayerPrefs, each loaded lazily on first read
 * and written through on every set. A negative backing field marks a value as not yet loaded, and
 * a missing key is created with its default on that first read. Other scripts reach the instance
 * through GetMainOptions, which looks up the scene object by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class Z_MainOptions : MonoBehaviour {

    public Z_MicrophoneOptionScreen MicrophoneOptionScreen;

    float _microphoneSensitivity = -1;

    int _microphoneActivated = -1;
    int _microphoneCalibrated = -1;
    float _microphoneBlowThreshold = -1f;

    public static Z_MainOptions GetMainOptions() {
        GameObject go = GameObject.Find("MAINOPTIONS");
        if (go != null) {
            return go.GetComponent<Z_MainOptions>();
        } else {
            // Callers get null when no MAINOPTIONS object exists and must check for it.
            return null;
        }
    }

    public static void DebugText(string text) {
        // Requires an object named DEBUGTEXT with a Text component; without one, go is null and
        // the next line throws.
        GameObject go = GameObject.Find("DEBUGTEXT");
        Text t = go.GetComponent<Text>();
        t.text = text;
    }

    // Use this for initialization
    void Start () {
        
	}
	
    public float MicrophoneSensitivity {
        get {
            // Only a negative cache triggers a load, so a negative value set by a caller is
            // re-read from PlayerPrefs on each access.
            if (_microphoneSensitivity < 0) {
                if (PlayerPrefs.HasKey("MicrophoneSensitivityTEST3")) {
                    _microphoneSensitivity = PlayerPrefs.GetFloat("MicrophoneSensitivityTEST3");
                } else {
                    _microphoneSensitivity = 1;
                    PlayerPrefs.SetFloat("MicrophoneSensitivityTEST3", 1);
                }
            }

            return _microphoneSensitivity;
        }
        set {
            _microphoneSensitivity = value;
            PlayerPrefs.SetFloat("MicrophoneSensitivityTEST3", value);
        }
    }


    public bool MicrophoneActivated {
        get {
            // Flags are stored as 1 or 0; any other stored integer reads as false.
            if (_microphoneActivated < 0) {
                if (PlayerPrefs.HasKey("MicrophoneActivated")) {
                    _microphoneActivated = PlayerPrefs.GetInt("MicrophoneActivated");
                } else {
                    _microphoneActivated = 0;
                    PlayerPrefs.SetInt("MicrophoneActivated", _microphoneActivated);
                }
            }

            return _microphoneActivated == 1;
        }
        set {
            if (value) {
                _microphoneActivated = 1;
            } else {
                _microphoneActivated = 0;
            }
            PlayerPrefs.SetInt("MicrophoneActivated", _microphoneActivated);
        }
    }

    public bool MicrophoneCalibrated {
        get {
            if (_microphoneCalibrated < 0) {
                if (PlayerPrefs.HasKey("MicrophoneCalibrated")) {
                    _microphoneCalibrated = PlayerPrefs.GetInt("MicrophoneCalibrated");
                } else {
                    _microphoneCalibrated = 0;
                    PlayerPrefs.SetInt("MicrophoneCalibrated", _microphoneCalibrated);
                }
            }

            return _microphoneCalibrated == 1;
        }
        set {
            if (value) {
                _microphoneCalibrated = 1;
            } else {
                _microphoneCalibrated = 0;
            }
            PlayerPrefs.SetInt("MicrophoneCalibrated", _microphoneCalibrated);
        }
    }

    public float MicrophoneBlowThreshold {
        get {
            if (_microphoneBlowThreshold < 0) {
                if (PlayerPrefs.HasKey("MicrophoneBlowThreshold")) {
                    _microphoneBlowThreshold = PlayerPrefs.GetFloat("MicrophoneBlowThreshold");
                } else {
                    // Missing keys default to 1, like the sensitivity.
                    _microphoneBlowThreshold = 1;
                    PlayerPrefs.SetFloat("MicrophoneBlowThreshold", 1);
                }
            }

            return _microphoneBlowThreshold;
        }
        set {
            _microphoneBlowThreshold = value;
            PlayerPrefs.SetFloat("MicrophoneBlowThreshold", value);
        }
    }



    // Update is called once per frame
    void Update () {
		
	}

    public void OpenMicrophoneScreen() {
        if (MicrophoneOptionScreen != null) {
            MicrophoneOptionScreen.OpenScreen();
        }
    }
}
