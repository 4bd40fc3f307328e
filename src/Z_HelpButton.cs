/*
 * Sizes a GUI texture button to a tenth of the smaller screen side in the bottom-left corner and
 * toggles a help menu from touches: a touch on that corner opens it, and while open a touch in the
 * left or right fifth of the screen closes it. French or English content is chosen once from the
 * system language.
 */
using UnityEngine;

public class Z_HelpButton : MonoBehaviour {

    GUITexture gT;
    bool MenuVisible;

    public GameObject mainMenuObject;
    public GameObject contenuFR;
    public GameObject contenuEN;

    float screenSizeMin = 100;

    public bool isFRENCH = true;

    // Use this for initialization
    void Start () {
        gT = GetComponent<GUITexture>();

        if (Application.systemLanguage.ToString() != "French") {
            isFRENCH = false;
        }
	}
	
	// Update is called once per frame
	void Update () {

        screenSizeMin = Mathf.Min(Screen.width, Screen.height);
        gT.pixelInset = new Rect(0, 0, 0.1f * screenSizeMin, 0.1f * screenSizeMin);

        foreach (Touch touch in Input.touches) {
            if (touch.phase == TouchPhase.Began) {
                if (MenuVisible) {
                    if (touch.position.x < Screen.width *0.2f || touch.position.x > Screen.width *0.8f) {
                        MenuVisible = false;
                    }
                } else {
                    if (touch.position.x < screenSizeMin * 0.1f && touch.position.y < screenSizeMin * 0.1f) {
                        MenuVisible = true;
                    }
                }

                // Reapplied on every began touch; contenuFR and contenuEN must be assigned
                // whenever mainMenuObject is.
                if (mainMenuObject != null) {
                    mainMenuObject.SetActive(MenuVisible);
                    contenuFR.SetActive(isFRENCH);
                    contenuEN.SetActive(!isFRENCH);
                }
                
            }
        }
    }
}
