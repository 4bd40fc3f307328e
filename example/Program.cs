/*
 * Starts the game as the engine would: builds the AR entry scene on the stand-in, then plays a
 * short session (the image found, two touches on the garden, the microphone switched on and a
 * blow, the image lost), printing what the scene holds after each step.
 */
using System;
using System.IO;
using EasyAR;
using Lien.G;
using UnityEngine;

public static class Program
{
    static GameObject garden;
    static ParticleSystem butterflies;
    static H_MicrophoneInput microphone;

    public static void Main()
    {
        Host.Reset();
        // A fresh folder per run makes the PlayerPrefs file start empty, because PlayerPrefs
        // reloads from the file under this path whenever the path changes; Main deletes the folder
        // at its end.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N"));

        GameObject cam = new GameObject("Main Camera");
        // Camera.main finds the camera by this tag, and Touch reads the field of view through
        // Camera.main.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        new GameObject("EasyAR_Startup").AddComponent<EasyARMainScript>();
        Z_MainOptions options = new GameObject("MAINOPTIONS").AddComponent<Z_MainOptions>();
        microphone = new GameObject("MICROPHONE").AddComponent<H_MicrophoneInput>();
        microphone.MainOptions = options;
        // audioManager.GetCurrentManager looks the manager up by this exact name and yields null
        // when no object has it.
        GameObject audio = new GameObject("audioMANAGER");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<audioManager>();

        // The flower garden, hidden until the camera finds the image.
        garden = new GameObject("Garden");
        garden.transform.position = new Vector3(0, 0, 40);
        // While the garden is inactive, the host gives its behaviours no Start or Update and does
        // not simulate its particles.
        garden.SetActive(false);
        GameObject quad = new GameObject("QuadCollision");
        quad.transform.parent = garden.transform;
        quad.transform.localPosition = Vector3.zero;
        quad.AddComponent<BoxCollider>().size = new Vector3(30, 30, 0);
        G_GeometrieGenerator generator = garden.AddComponent<G_GeometrieGenerator>();
        generator.QuadCollision = quad;
        generator.TextureDeBase = Resources.Load<Texture>("G_GeometrieGen/PetaleTexture");
        GameObject papillons = new GameObject("Papillons");
        papillons.transform.parent = garden.transform;
        papillons.transform.localPosition = Vector3.zero;
        butterflies = papillons.AddComponent<ParticleSystem>();
        ParticleSystem.EmissionModule emission = butterflies.emission;
        emission.rate = 0;
        papillons.AddComponent<G_PapillonGenerator>().QuadCollision = quad;
        papillons.AddComponent<G_PapillonColorChanger>();

        GameObject target = new GameObject("ImageTarget");
        ImageTargetBehaviour image = target.AddComponent<ImageTargetBehaviour>();
        target.AddComponent<EasyAR_CustomTargerBehavior>().object_to_activate = garden;

        Play(0.5f);
        Print("started");
        image.TrackerFound();
        Play(0.5f);
        Print("image found");
        // The touch lasts for this one frame only, because the next Host.Frame call replaces the
        // input with its own empty touch list.
        Host.Frame(0.05f, Touch(new Vector3(-4, 5, 40)));
        Play(0.5f);
        Host.Frame(0.05f, Touch(new Vector3(3, -2, 40)));
        Play(0.5f);
        Print("two touches");
        options.MicrophoneActivated = true;
        // Time.time is absolute, so the blow runs from 0.5 to 1.5 seconds after this point;
        // Play(1.2f) ends at about 1.2 s, so the "blowing" printout falls mid-blow.
        float blowStart = Time.time + 0.5f;
        Microphone.Hear(t => t > blowStart && t < blowStart + 1f ? 0.3f * Mathf.Sin(t * 2765f) : 0f);
        Play(1.2f);
        Print("blowing");
        image.TrackerLost();
        Play(1f);
        Print("image lost");
        Directory.Delete(Application.persistentDataPath, true);
    }

    static void Play(float seconds)
    {
        // Adding 0.05 in float can leave t just under the limit, so Play(0.5f) may run eleven
        // frames instead of ten.
        for (float t = 0; t < seconds; t += 0.05f) Host.Frame(0.05f);
    }

    /// <summary>A touch whose screen point falls on a world point, seen by the main camera.</summary>
    static Touch Touch(Vector3 world)
    {
        // This is the tangent of half the vertical field of view; the horizontal half-width is
        // this value times the aspect ratio.
        float tan = (float)Math.Tan(Camera.main.fieldOfView * Mathf.Deg2Rad / 2f);
        Touch touch = new Touch();
        touch.phase = TouchPhase.Began;
        // Dividing x and y by depth gives -1..1 screen coordinates, which are then mapped to
        // pixels, with the camera taken at the origin facing +z; a point on that axis lands at
        // (540, 960).
        touch.position = new Vector2((world.x / world.z / (tan * Screen.width / Screen.height) + 1f) / 2f * Screen.width, (world.y / world.z / tan + 1f) / 2f * Screen.height);
        return touch;
    }

    static void Print(string step)
    {
        int flowers = 0;
        for (int i = 0; i < garden.transform.childCount; i++)
        {
            // Counts only the garden's direct children named exactly FleurComplete.
            if (garden.transform.GetChild(i).name == "FleurComplete") flowers++;
        }
        Console.WriteLine("== " + step + ": garden " + (garden.activeSelf ? "shown" : "hidden") + ", flowers " + flowers
            + ", butterflies alive " + butterflies.particleCount + ", loudness " + microphone.averageLoudness.ToString("0.0")
            + ", blow " + (microphone.UserBlowOnScreenDetected() ? "yes" : "no"));
    }
}
