/*
 * Keeps the screen awake by setting the sleep timeout to never (-1).
 */
using UnityEngine;

public class EasyARMainScript : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        Screen.sleepTimeout = -1;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
