using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds scenes as the engine would load them: a fresh scene and settings folder for each test,
/// a main camera at the origin looking along +Z, and touches aimed at world points.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        Host.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "scene-test-" + Guid.NewGuid().ToString("N"));
        Application.platform = RuntimePlatform.LinuxPlayer;
        Screen.width = 1080;
        Screen.height = 1920;
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
    }

    public void Dispose()
    {
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
    }

    protected static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>An object with a flat box collider (a quad) at a world position.</summary>
    protected static GameObject Quad(string name, Vector3 position, float width, float height)
    {
        GameObject quad = new GameObject(name);
        quad.transform.position = position;
        quad.AddComponent<BoxCollider>().size = new Vector3(width, height, 0);
        return quad;
    }

    /// <summary>A touch whose screen point, through Camera.main, falls on a world point.</summary>
    protected static Touch TouchAt(Vector3 world, TouchPhase phase = TouchPhase.Began, int finger = 0)
    {
        Vector3 local = Camera.main.transform.InverseTransformPoint(world);
        float tan = (float)Math.Tan(Camera.main.fieldOfView * Mathf.Deg2Rad / 2f);
        float x = local.x / local.z / (tan * Screen.width / Screen.height);
        float y = local.y / local.z / tan;
        Touch touch = new Touch();
        touch.fingerId = finger;
        touch.phase = phase;
        touch.position = new Vector2((x + 1f) / 2f * Screen.width, (y + 1f) / 2f * Screen.height);
        return touch;
    }

    protected static void Run(float seconds, float deltaTime = 0.05f)
    {
        float end = Time.time + seconds - deltaTime / 2f;
        while (Time.time < end) Host.Frame(deltaTime);
    }

    /// <summary>MAINOPTIONS and MICROPHONE as the scenes hold them; the microphone is switched on or off.</summary>
    protected static H_MicrophoneInput MicrophoneObject(bool activated)
    {
        Z_MainOptions options = Add<Z_MainOptions>("MAINOPTIONS");
        options.MicrophoneActivated = activated;
        H_MicrophoneInput microphone = Add<H_MicrophoneInput>("MICROPHONE");
        microphone.MainOptions = options;
        return microphone;
    }

    /// <summary>audioMANAGER with its AudioSource and 40 note clips.</summary>
    protected static audioManager Audio()
    {
        GameObject o = new GameObject("audioMANAGER");
        o.AddComponent<AudioSource>();
        audioManager audio = o.AddComponent<audioManager>();
        audio.notes = new AudioClip[40];
        for (int i = 0; i < audio.notes.Length; i++) audio.notes[i] = AudioClip.Create("note" + i, 4410, 1, 44100, false);
        return audio;
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", got " + actual);
    }

    protected static int Played() { return GameObject.Find("audioMANAGER").GetComponent<AudioSource>().played.Count; }
}
