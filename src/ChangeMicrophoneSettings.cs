/*
 * A UI Button that, when clicked, asks the Z_MainOptions component on the MAINOPTIONS object to
 * open the microphone screen; both lookups happen in Start.
 */
using UnityEngine;

using UnityEngine.UI;

public class ChangeMicrophoneSettings : Button
{


    Z_MainOptions main_options;
    Text text;

    // Use this for initialization
    void Start()
    {
        main_options = GameObject.Find("MAINOPTIONS").GetComponent<Z_MainOptions>();

        text = GameObject.Find("Text_Microphone").GetComponent<Text>();
        UpdateText();


        onClick.AddListener(TaskOnClick);
    }

    void UpdateText()
    {
    }


    void TaskOnClick()
    {
        main_options.OpenMicrophoneScreen();

    }
}
