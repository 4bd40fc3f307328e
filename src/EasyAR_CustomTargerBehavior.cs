/*
 * Reacts to an EasyAR image target on this object. When the target is found, it shows
 * object_to_activate, or, only if none is set, loads scene_to_load asynchronously. When the target
 * is lost, it hides the object again.
 */
using UnityEngine;
using EasyAR;
using UnityEngine.SceneManagement;

public class EasyAR_CustomTargerBehavior : MonoBehaviour {
    private ImageTargetBehaviour targetBehavior;

    audioManager AUDIO;

    public string scene_to_load;

    public GameObject object_to_activate = null;

    // Use this for initialization
    void Start () {
        AUDIO = GameObject.Find("audioMANAGER").GetComponent<audioManager>();
        targetBehavior = GetComponent<ImageTargetBehaviour>();

        targetBehavior.TargetFound += OnTargetFound;
        targetBehavior.TargetLost += OnTargetLost;
    }

    void OnTargetFound(TargetAbstractBehaviour behavior)
    {
        if (object_to_activate != null)
        {
            object_to_activate.SetActive(true);
        }
        else if (scene_to_load != null && scene_to_load != string.Empty)
        {
            SceneManager.LoadSceneAsync(scene_to_load);
        }
    }

    void OnTargetLost(TargetAbstractBehaviour behaviour)
    {
        if (object_to_activate != null)
        {
            object_to_activate.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
