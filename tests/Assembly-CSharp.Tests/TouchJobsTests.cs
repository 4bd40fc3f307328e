/*
 * Exercises the microphone options and the photo button through touches cast from the camera and
 * direct calls. OptionScreen builds the option screen with its panels, texts and calibration quad
 * and links it into the main options, which the tests read back through
 * Z_MainOptions.GetMainOptions and PlayerPrefs. The calibration test scripts the microphone level
 * over time to show a passing and a failing run. The screenshot test checks the file numbering and
 * the move of each picture into the external camera folder.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The option screens and buttons that touches reach through the camera.</summary>
public class TouchJobsTests : SceneTest
{
    /// <summary>The microphone option screen with its panels, texts and calibration object.</summary>
    static Z_MicrophoneOptionScreen OptionScreen(bool screenActive)
    {
        // The main options hang off the microphone object, so the screen must be linked there for
        // the buttons to find it.
        H_MicrophoneInput microphone = MicrophoneObject(false);
        Z_MicrophoneOptionScreen screen = Add<Z_MicrophoneOptionScreen>("MicrophoneOptions");
        microphone.MainOptions.MicrophoneOptionScreen = screen;
        screen.microphoneScreen = new GameObject("MicrophoneScreen");
        screen.microphoneScreen.SetActive(screenActive);
        screen.panelCalibrated = new GameObject("Calibrated");
        screen.panelNotCalibrated = new GameObject("NotCalibrated");
        screen.ActivateButtonText = Add<TextMesh>("ActivateText");
        screen.microphoneStatusText = Add<Text>("Status");
        // The calibration quad sits at (0, 2, 10), so a touch at its position hits it.
        H_MicrophoneCalibrage calibrage = Quad("Calibrage", new Vector3(0, 2, 10), 2, 1).AddComponent<H_MicrophoneCalibrage>();
        calibrage.microphoneOptionScreen = screen;
        calibrage.texteInfo = Add<TextMesh>("Info");
        calibrage.texteInfoDirectes = Add<TextMesh>("Direct");
        screen.microphoneCalibrage = calibrage;
        return screen;
    }

    [Fact]
    public void J5_CalibrateMicrophone()
    {
        Z_MicrophoneOptionScreen screen = OptionScreen(false);
        H_MicrophoneCalibrage calibrage = screen.microphoneCalibrage;
        Z_MainOptions options = Z_MainOptions.GetMainOptions();
        float start = 1.05f;
        // Near silence until 3.05 seconds, then a loud level, so the calibration hears quiet first
        // and a blow after.
        Microphone.Hear(t => t < start + 2f ? 0.001f : 0.5f);
        Run(1f);
        // The touch at one second starts the calibration; a second later the direct reading shows
        // 1.
        Host.Frame(0.05f, TouchAt(calibrage.transform.position));
        Assert.True(calibrage.inCalibrage);
        Run(1f);
        Assert.StartsWith("Ne faite pas de bruit", calibrage.texteInfo.text);
        Assert.Equal("micro = 1", calibrage.texteInfoDirectes.text);
        Run(3.2f);
        Assert.False(calibrage.inCalibrage);
        Assert.StartsWith("Calibrage terminé avec succès", calibrage.texteInfo.text);
        Assert.True(options.MicrophoneCalibrated);
        Assert.True(options.MicrophoneActivated);
        // The quiet and loud levels above give a blow threshold of 250.5.
        Assert.Equal(250.5f, options.MicrophoneBlowThreshold, 1);
        Assert.True(screen.panelCalibrated.activeSelf);

        // Noise as loud as the blow: the calibration fails.
        Microphone.Hear(t => 0.1f);
        Host.Frame(0.05f, TouchAt(calibrage.transform.position));
        Run(4.5f);
        Assert.Contains("Calibrage non valide", calibrage.texteInfo.text);
        Assert.False(options.MicrophoneCalibrated);
        Assert.False(options.MicrophoneActivated);
        Assert.True(screen.panelNotCalibrated.activeSelf);
    }

    [Fact]
    public void J7_MicrophoneOptionScreen()
    {
        Z_MicrophoneOptionScreen screen = OptionScreen(true);
        Host.Frame(0.02f);
        // The first frame hides a screen that starts active.
        Assert.False(screen.microphoneScreen.activeSelf);

        screen.microphoneCalibrage.texteInfo.text = "old";
        // OpenScreen toggles: this call opens the screen, the next one closes it and the third
        // opens it again.
        screen.OpenScreen();
        Assert.True(screen.microphoneScreen.activeSelf);
        Assert.True(screen.panelNotCalibrated.activeSelf);
        Assert.False(screen.panelCalibrated.activeSelf);
        Assert.Equal("Inactif", screen.ActivateButtonText.text);
        Assert.Equal("micro : OFF", screen.microphoneStatusText.text);
        // Opening resets the calibration info text.
        Assert.Equal("-", screen.microphoneCalibrage.texteInfo.text);

        screen.SwitchMicrophoneActive();
        Assert.Equal("Actif", screen.ActivateButtonText.text);
        Assert.Equal("micro : ON", screen.microphoneStatusText.text);
        // Switching also stores the state in PlayerPrefs as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("MicrophoneActivated"));

        screen.OpenScreen();
        Assert.False(screen.microphoneScreen.activeSelf);
        Z_MainOptions.GetMainOptions().MicrophoneCalibrated = true;
        screen.OpenScreen();
        Assert.True(screen.panelCalibrated.activeSelf);
        Assert.False(screen.panelNotCalibrated.activeSelf);
    }

    [Fact]
    public void J8_MicrophoneSettingsButton()
    {
        Z_MicrophoneOptionScreen screen = OptionScreen(false);
        // The button setup looks up the Text_Microphone object, so it is added before the first
        // frame.
        Add<Text>("Text_Microphone");
        ChangeMicrophoneSettings button = Add<ChangeMicrophoneSettings>("MicrophoneButton");
        Host.Frame(0.02f);
        button.onClick.Invoke();
        Assert.True(screen.microphoneScreen.activeSelf);
    }

    [Fact]
    public void J9_MicrophoneOnOffButton()
    {
        Z_MicrophoneOptionScreen screen = OptionScreen(false);
        Z_MicrophoneActivateButton button = Quad("Activate", new Vector3(0, -2, 10), 2, 1).AddComponent<Z_MicrophoneActivateButton>();
        button.microphoneOptionScreen = screen;
        Host.Frame(0.02f);
        // A touch three units to the side misses the quad and leaves the microphone off.
        Host.Frame(0.02f, TouchAt(new Vector3(3, -2, 10)));
        Assert.False(Z_MainOptions.GetMainOptions().MicrophoneActivated);
        Host.Frame(0.02f, TouchAt(button.transform.position));
        Assert.True(Z_MainOptions.GetMainOptions().MicrophoneActivated);
        Assert.Equal("Actif", screen.ActivateButtonText.text);
        Assert.Equal("micro : ON", screen.microphoneStatusText.text);
    }

    [Fact]
    public void J29_Screenshot()
    {
        string external = Path.Combine(Application.persistentDataPath, "sdcard");
        // Points external storage inside the data folder so the moved picture can be checked; the
        // finally block clears it again.
        Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", external);
        try
        {
            Application.platform = RuntimePlatform.Android;
            GameObject button = Quad("PhotoButton", new Vector3(3, 3, 10), 1, 1);
            button.AddComponent<ScreenShotScript>().tex = Add<Text>("Debug");
            Host.Frame(0.05f);
            // A touch that misses the button must not take a picture.
            Host.Frame(0.05f, TouchAt(new Vector3(-3, -3, 10)));
            Host.Frame(0.05f);
            Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "Rentaria*"));

            Host.Frame(0.05f, TouchAt(button.transform.position));
            string taken = Path.Combine(Application.persistentDataPath, "Rentaria1.png");
            Assert.True(File.Exists(taken));
            // The first picture is Rentaria1 and FileNumber goes to 1.
            Assert.Equal(1, PlayerPrefs.GetInt("FileNumber"));
            Run(4.8f);
            Assert.True(File.Exists(taken));
            Run(0.4f);
            // The picture leaves the data folder between 4.8 and 5.2 seconds and lands in
            // DCIM/Camera.
            Assert.False(File.Exists(taken));
            Assert.True(File.Exists(Path.Combine(external, "DCIM", "Camera", "Rentaria1.png")));

            // After a reinstall resets the count, the next picture takes a number still free.
            PlayerPrefs.SetInt("FileNumber", 0);
            // With the counter reset to 0 and Rentaria1 already taken, the next picture is
            // Rentaria2.
            Host.Frame(0.05f, TouchAt(button.transform.position));
            Run(5.2f);
            Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "Rentaria*"));
            Assert.True(File.Exists(Path.Combine(external, "DCIM", "Camera", "Rentaria2.png")));
        }
        finally
        {
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", null);
        }
    }
}
