/*
 * Exercises single components that need only frames and plain scene objects: each test builds the
 * objects a scene would hold, sets their fields, runs one or more frames through Host and checks
 * the outcome. Some tests also call component methods directly, as a tracker would, or set a
 * private field through reflection. The helpers Target, MaxOffset and Pose build image targets,
 * measure mesh offsets and feed tracked poses to the tests below them.
 */
using System.Globalization;
using System.Reflection;
using EasyAR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The jobs that need no touch physics, sound or particles.</summary>
public class StartJobsTests : SceneTest
{
    [Fact]
    public void J1_KeepScreenAwake()
    {
        // Setting -2 first means the -1 read after one frame, the engine's never-sleep value, can
        // only come from EasyARMainScript.
        Screen.sleepTimeout = -2;
        Add<EasyARMainScript>("EasyAR");
        Host.Frame(0.02f);
        Assert.Equal(-1, Screen.sleepTimeout);
    }

    /// <summary>
    /// Builds an image target carrying the custom behaviour, told which object to activate and
    /// which scene to load when tracking finds it.
    /// </summary>
    EasyAR_CustomTargerBehavior Target(string name, GameObject toActivate, string scene)
    {
        GameObject o = new GameObject(name);
        o.AddComponent<ImageTargetBehaviour>();
        EasyAR_CustomTargerBehavior custom = o.AddComponent<EasyAR_CustomTargerBehavior>();
        custom.object_to_activate = toActivate;
        custom.scene_to_load = scene;
        return custom;
    }

    [Fact]
    public void J2_ImageTarget()
    {
        // An audioMANAGER is placed in the scene, as the scenes hold it, before the targets run
        // their first frame.
        Audio();
        GameObject garden = new GameObject("Garden");
        // The garden starts inactive so that TrackerFound can be seen turning it on and
        // TrackerLost turning it off again.
        garden.SetActive(false);
        ImageTargetBehaviour withObject = Target("Target1", garden, "Unused").GetComponent<ImageTargetBehaviour>();
        ImageTargetBehaviour withScene = Target("Target2", null, "Voyage").GetComponent<ImageTargetBehaviour>();
        ImageTargetBehaviour withNothing = Target("Target3", null, "").GetComponent<ImageTargetBehaviour>();
        Host.Frame(0.02f);

        // A target with an object activates it and loads no scene even though it names one; a
        // target with neither does nothing; only the target with a scene and no object loads
        // Voyage.
        withObject.TrackerFound();
        Assert.True(garden.activeSelf);
        Assert.Empty(SceneManager.loaded);
        withObject.TrackerLost();
        Assert.False(garden.activeSelf);

        withNothing.TrackerFound();
        Assert.Empty(SceneManager.loaded);
        withScene.TrackerFound();
        Assert.Equal(new[] { "Voyage" }, SceneManager.loaded);
    }

    [Fact]
    public void J6_Settings()
    {
        Z_MainOptions options = Add<Z_MainOptions>("MAINOPTIONS");
        // The defaults are sensitivity 1, microphone off, not calibrated and threshold 1;
        // DebugText writes to the Text on the object found by the name DEBUGTEXT.
        Assert.Same(options, Z_MainOptions.GetMainOptions());
        Assert.Equal(1f, options.MicrophoneSensitivity);
        Assert.False(options.MicrophoneActivated);
        Assert.False(options.MicrophoneCalibrated);
        Assert.Equal(1f, options.MicrophoneBlowThreshold);
        options.MicrophoneSensitivity = 0.25f;
        options.MicrophoneActivated = true;
        options.MicrophoneCalibrated = true;
        options.MicrophoneBlowThreshold = 42.5f;
        Add<Text>("DEBUGTEXT");
        Z_MainOptions.DebugText("hello");
        Assert.Equal("hello", GameObject.Find("DEBUGTEXT").GetComponent<Text>().text);
        options.OpenMicrophoneScreen();

        // A restart of the program: a new scene, the settings read back from their file.
        string folder = Application.persistentDataPath;
        // After Reset the settings folder is put back so the new options read the file the old
        // ones wrote; until a new MAINOPTIONS is added, GetMainOptions gives null.
        Host.Reset();
        Application.persistentDataPath = folder;
        Assert.Null(Z_MainOptions.GetMainOptions());
        Z_MainOptions reloaded = Add<Z_MainOptions>("MAINOPTIONS");
        Assert.Equal(0.25f, reloaded.MicrophoneSensitivity);
        Assert.True(reloaded.MicrophoneActivated);
        Assert.True(reloaded.MicrophoneCalibrated);
        Assert.Equal(42.5f, reloaded.MicrophoneBlowThreshold);
    }

    [Fact]
    public void J10_SensitivityCursor()
    {
        Z_MainOptions options = Add<Z_MainOptions>("MAINOPTIONS");
        Z_MicrophoneCursor cursor = Add<Z_MicrophoneCursor>("Cursor");
        cursor.MainOptions = options;
        // y and z are kept while x follows the sensitivity: 0.25 puts the cursor at x -0.75, one
        // frame after it is set.
        cursor.transform.localPosition = new Vector3(0, 2, 3);
        options.MicrophoneSensitivity = 0.25f;
        Host.Frame(0.02f);
        Assert.Equal(new Vector3(-0.75f, 2, 3), cursor.transform.localPosition);
    }

    [Fact]
    public void J11_HelpMenu()
    {
        // The culture is restored in finally, so the French culture set here never reaches other
        // tests.
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            GameObject button = new GameObject("Help");
            GUITexture texture = button.AddComponent<GUITexture>();
            Z_HelpButton help = button.AddComponent<Z_HelpButton>();
            help.mainMenuObject = new GameObject("Menu");
            help.contenuFR = new GameObject("FR");
            help.contenuEN = new GameObject("EN");
            Host.Frame(0.02f);
            // After one frame the button's pixel inset is 108 wide, with the 1080 by 1920 screen
            // that SceneTest sets.
            Assert.Equal(108f, texture.pixelInset.width);

            // Under fr-FR a touch at (50, 50) opens the menu with the French content; a touch at
            // the screen centre leaves it open, and one at (1000, 960) closes it.
            Host.Frame(0.02f, new Touch { position = new Vector2(50, 50), phase = TouchPhase.Began });
            Assert.True(help.mainMenuObject.activeSelf);
            Assert.True(help.contenuFR.activeSelf);
            Assert.False(help.contenuEN.activeSelf);
            Host.Frame(0.02f, new Touch { position = new Vector2(540, 960), phase = TouchPhase.Began });
            Assert.True(help.mainMenuObject.activeSelf);
            Host.Frame(0.02f, new Touch { position = new Vector2(1000, 960), phase = TouchPhase.Began });
            Assert.False(help.mainMenuObject.activeSelf);

            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            // A button started under en-GB does not take French.
            Z_HelpButton english = new GameObject("Help EN").AddComponent<GUITexture>().gameObject.AddComponent<Z_HelpButton>();
            Host.Frame(0.02f);
            Assert.False(english.isFRENCH);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void J18_CameraAngles()
    {
        GetCameraTargetAngleScript angles = Add<GetCameraTargetAngleScript>("Target");
        // Only the first script gets a camera to watch; the second keeps a horizontal angle of 0.
        GetCameraTargetAngleScript unwatched = Add<GetCameraTargetAngleScript>("Other");
        angles.transform.position = new Vector3(0, 0, 10);
        angles.LookingCamera = new GameObject("AR Camera");
        // Seen from the target at (0, 0, 10), the camera is 1 along x and 1 back along z, so it is
        // 45 degrees to the side and level; while the target is unturned, the tilts read back the
        // camera's Euler angles 10, -20 and 5.
        angles.LookingCamera.transform.position = new Vector3(1, 0, 9);
        angles.LookingCamera.transform.rotation = Quaternion.Euler(10, -20, 5);
        Host.Frame(0.02f);
        Assert.Equal(45, angles.HorizontalAngle, 3);
        Assert.Equal(0, angles.VerticalAngle, 3);
        Assert.Equal(10f, angles.CameraTiltX, 3);
        Assert.Equal(-20f, angles.CameraTiltY, 3);
        Assert.Equal(5f, angles.CameraTiltZ, 3);
        Assert.Equal(0, unwatched.HorizontalAngle);

        // The tilts are the camera's turn as the target sees it, however the target is turned.
        angles.transform.rotation = Quaternion.Euler(0, 90, 0);
        // The camera takes the target's turn plus 20 degrees about z, so the relative tilts are 0
        // about x and 20 about z.
        angles.LookingCamera.transform.rotation = angles.transform.rotation * Quaternion.Euler(0, 0, 20);
        Host.Frame(0.02f);
        Assert.Equal(0f, angles.CameraTiltX, 3);
        Assert.Equal(20f, angles.CameraTiltZ, 3);
    }

    [Fact]
    public void J19_PathGizmos()
    {
        EditorPathScript path = Add<EditorPathScript>("Path");
        // Three child points at (i, i², 0): (0, 0, 0), (1, 1, 0) and (2, 4, 0). One frame fills
        // path_objs in child order and draws a line between each neighbouring pair, two lines for
        // three points, with wire spheres at the points, radius 0.3 for the second.
        for (int i = 0; i < 3; i++)
        {
            GameObject point = new GameObject("P" + i);
            point.transform.parent = path.transform;
            point.transform.position = new Vector3(i, i * i, 0);
        }
        Host.Frame(0.02f);
        Assert.Equal(new[] { "P0", "P1", "P2" }, path.path_objs.ConvertAll(t => t.name));
        Assert.Equal(2, Gizmos.lines.Count);
        Assert.Equal(new Vector3(0, 0, 0), Gizmos.lines[0].from);
        Assert.Equal(new Vector3(1, 1, 0), Gizmos.lines[0].to);
        Assert.Equal(new Vector3(2, 4, 0), Gizmos.lines[1].to);
        Assert.Equal(new Vector3(1, 1, 0), Gizmos.wireSpheres[0].center);
        Assert.Equal(0.3f, Gizmos.wireSpheres[1].radius);
    }

    [Fact]
    public void J21_ScreenBeforeCamera()
    {
        // The screen needs a MeshRenderer for its colour. The camera at (1, 2, 3), turned 90
        // degrees about y, faces +x, so one frame puts the screen 5 ahead at (6, 2, 3) with the
        // camera's rotation.
        SQ_CameraScreen screen = new GameObject("WhiteScreen").AddComponent<MeshRenderer>().gameObject.AddComponent<SQ_CameraScreen>();
        screen.camera = new GameObject("Camera").transform;
        screen.camera.position = new Vector3(1, 2, 3);
        screen.camera.rotation = Quaternion.Euler(0, 90, 0);
        screen.GetComponent<MeshRenderer>().material.color = new Color(0.2f, 0.4f, 0.6f, 1f);
        Host.Frame(0.02f);
        Assert.Equal(new Vector3(6, 2, 3), screen.transform.position);
        Assert.Equal(0f, Quaternion.Angle(screen.camera.rotation, screen.transform.rotation), 3);
        // SetAlpha changes only the alpha of the material colour.
        screen.SetAlpha(0.3f);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.3f), screen.GetComponent<MeshRenderer>().material.color);
    }

    [Fact]
    public void J23_VillaButterfly()
    {
        GameObject villa = new GameObject("Villa");
        // The villa is inactive, so the generator gets no frames of its own; the butterfly is put
        // on the generator's list, and it has to take itself off that list at the end of its life.
        villa.SetActive(false);
        SQ_VillaDIsle generator = villa.AddComponent<SQ_VillaDIsle>();
        GameObject o = new GameObject("SQ_VillaPapillon");
        MeshRenderer renderer = o.AddComponent<MeshRenderer>();
        // The fade-out starts disabled; the butterfly turns it on when its life ends.
        o.AddComponent<G_FlowerFadeOut>().enabled = false;
        SQ_VillaPapillon papillon = o.AddComponent<SQ_VillaPapillon>();
        papillon.Generator = generator;
        // RandomizeFirstFrame false makes the first sprite frame known: the sheet is cut into 4 by
        // 4 cells (scale 0.25) and starts at offset (0, 0.75).
        papillon.RandomizeFirstFrame = false;
        papillon.Speed = 2f;
        papillon.LifeTime = 1f;
        generator.Papillons.Add(papillon);

        Host.Frame(0.05f);
        Assert.Equal(new Vector2(0, 0.75f), renderer.material.mainTextureOffset);
        Assert.Equal(new Vector2(0.25f, 0.25f), renderer.material.mainTextureScale);
        Vector3 before = o.transform.position;
        // 0.2 s later the sheet has moved to offset (0.5, 0.75), and at Speed 2 the body has moved
        // between 0.01 and 0.4, the full 2 × 0.2.
        Run(0.2f);
        Assert.Equal(new Vector2(0.5f, 0.75f), renderer.material.mainTextureOffset);
        Assert.InRange(Vector3.Distance(before, o.transform.position), 0.01f, 0.4f);

        before = o.transform.position;
        // After Stress, one 0.05 s frame moves 0.2, which is 4 units a second, twice the Speed of
        // 2.
        papillon.Stress();
        Host.Frame(0.05f);
        Assert.Equal(0.2f, Vector3.Distance(before, o.transform.position), 3);

        // Past the 1 s LifeTime the butterfly leaves the generator's list and enables its
        // fade-out, which destroys it within 1 s more.
        Run(0.8f);
        Assert.DoesNotContain(papillon, generator.Papillons);
        Assert.True(o.GetComponent<G_FlowerFadeOut>().enabled);
        Run(1f);
        Assert.True(papillon == null);
    }

    [Fact]
    public void J25_VoyageButterflyFlight()
    {
        Animator animator = Add<Animator>("Papillon");
        animator.gameObject.AddComponent<SQ_VoyagePapillonScript>();
        // A second script on an object without an Animator runs through the same frames.
        Add<SQ_VoyagePapillonScript>("No animator");
        // The fly flag is still off at 0.45 s and on at 0.55 s; frames then run until it turns off
        // again, which must take 0.5 to 3.05 s, with 4 s as a limit so the loop always ends.
        Run(0.45f);
        Assert.False(animator.GetBool("fly"));
        Run(0.1f);
        Assert.True(animator.GetBool("fly"));
        float flipped = Time.time;
        while (animator.GetBool("fly") && Time.time < flipped + 4f) Host.Frame(0.05f);
        Assert.InRange(Time.time - flipped, 0.5f, 3.05f);
    }

    [Fact]
    public void J26_VoyageSun()
    {
        SQ_VoyageSun sun = Add<SQ_VoyageSun>("Sun");
        sun.rotationSpeed = 10;
        sun.ring1 = new GameObject("ring1").transform;
        sun.ring2 = new GameObject("ring2").transform;
        sun.rays1 = new GameObject("rays1").transform;
        sun.rays2 = new GameObject("rays2").transform;
        sun.rays3 = new GameObject("rays3").transform;
        // With rotationSpeed 10, 1 s run in two 0.5 s frames turns each part about z by its own
        // amount: ring1 to 23, ring2 to 345 (that is -15), rays1 to 12, rays2 to 2 and rays3 to
        // 340 (-20), with x left at 0.
        Run(1f, 0.5f);
        Assert.Equal(23f, sun.ring1.eulerAngles.z, 2);
        Assert.Equal(345f, sun.ring2.eulerAngles.z, 2);
        Assert.Equal(12f, sun.rays1.eulerAngles.z, 2);
        Assert.Equal(2f, sun.rays2.eulerAngles.z, 2);
        Assert.Equal(340f, sun.rays3.eulerAngles.z, 2);
        Assert.Equal(0f, sun.ring1.eulerAngles.x, 2);
    }

    [Fact]
    public void J27_HiddenUntilTime()
    {
        MeshRenderer renderer = Add<MeshRenderer>("Flower");
        renderer.enabled = false;
        SQ_HideObject hide = renderer.gameObject.AddComponent<SQ_HideObject>();
        // The renderer starts hidden; with ShowTime 1 it is still hidden after 0.9 s and shown by
        // 1.1 s, and the component then disables itself. Calling Show(false) directly hides it
        // again.
        hide.ShowTime = 1f;
        Run(0.9f, 0.1f);
        Assert.False(renderer.enabled);
        Run(0.2f, 0.1f);
        Assert.True(renderer.enabled);
        Assert.False(hide.enabled);
        hide.Show(false);
        Assert.False(renderer.enabled);
    }

    [Fact]
    public void J28_WavingQuad()
    {
        Vector3[] grid = new Vector3[25];
        // A 5 by 5 grid from -0.5 to 0.5 in steps of 0.25, with column i % 5 and row i / 5, so i =
        // 7 gives (0, -0.25, 0).
        for (int i = 0; i < 25; i++) grid[i] = new Vector3(i % 5 * 0.25f - 0.5f, i / 5 * 0.25f - 0.5f, 0);
        Mesh mesh = new Mesh();
        mesh.vertices = grid;
        MeshFilter filter = Add<MeshFilter>("Quad");
        filter.mesh = mesh;
        SQ_wavingTest waving = filter.gameObject.AddComponent<SQ_wavingTest>();
        waving.speed = 10f;
        // With no touch, 2 s of waving at speed 10 moves no point more than 0.005 in x or y; the
        // extra 1e-6 allows for float rounding.
        Run(2f, 0.1f);
        Assert.True(MaxOffset(grid, mesh.vertices) <= 0.005f + 1e-6f);

        // A touch raises the largest offset to between 0.005 and 0.02, while points on the left
        // and right edges keep their x and points on the top and bottom edges keep their y.
        Host.Frame(0.1f, new Touch { position = new Vector2(10, 10), phase = TouchPhase.Began });
        Vector3[] shaken = mesh.vertices;
        Assert.InRange(MaxOffset(grid, shaken), 0.005f, 0.02f + 1e-6f);
        for (int i = 0; i < 25; i++)
        {
            if (grid[i].x == -0.5f || grid[i].x == 0.5f) Assert.Equal(grid[i].x, shaken[i].x);
            if (grid[i].y == -0.5f || grid[i].y == 0.5f) Assert.Equal(grid[i].y, shaken[i].y);
        }
    }

    /// <summary>
    /// Gives the largest x or y difference between matching points of the two arrays; z is ignored,
    /// an empty a gives 0, and b must have at least as many points as a.
    /// </summary>
    static float MaxOffset(Vector3[] a, Vector3[] b)
    {
        float max = 0;
        for (int i = 0; i < a.Length; i++) max = System.Math.Max(max, System.Math.Max(System.Math.Abs(a[i].x - b[i].x), System.Math.Abs(a[i].y - b[i].y)));
        return max;
    }

    [Fact]
    public void J30_RenderQueue()
    {
        GameObject o = new GameObject("Glass");
        // The object is inactive while SetRenderQueue is added and is activated afterwards, so the
        // queues are set on activation: 3000 for the first material and 2000 for the second.
        o.SetActive(false);
        MeshRenderer renderer = o.AddComponent<MeshRenderer>();
        renderer.materials = new[] { new Material(), new Material() };
        o.AddComponent<SetRenderQueue>();
        o.SetActive(true);
        Assert.Equal(3000, renderer.materials[0].renderQueue);
        Assert.Equal(2000, renderer.materials[1].renderQueue);

        SetRenderQueueTest everyFrame = o.AddComponent<SetRenderQueueTest>();
        // m_queues is private, so reflection sets it to 3100, 3200 and 3300; with two materials
        // only the first two values are used. The second queue is set to 1 first so the frame's
        // change shows.
        typeof(SetRenderQueueTest).GetField("m_queues", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(everyFrame, new[] { 3100, 3200, 3300 });
        renderer.materials[1].renderQueue = 1;
        Host.Frame(0.02f);
        Assert.Equal(3100, renderer.materials[0].renderQueue);
        Assert.Equal(3200, renderer.materials[1].renderQueue);
    }

    [Fact]
    public void J31_SteadyTrackedPose()
    {
        StopShaking steady = Add<StopShaking>("Tracked");
        Transform t = steady.transform;
        // Each Pose sets x and the y angle, then runs a frame. x 0 then 0.1 gives 0.05, the mean
        // of the two, and 30 then 31 degrees give 30.5.
        Pose(t, 0f, 30f);
        Pose(t, 0.1f, 31f);
        Assert.Equal(new Vector3(0.05f, 0, 0), t.position);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(0, 30.5f, 0), t.rotation), 2);
        // x 0.1 then 0.12 gives 0.11, their mean, but the 1-degree step from 30.5 to 31.5 leaves
        // the rotation at 30.5; the larger step to 35 gives 33.25, the mean of 31.5 and 35.
        Pose(t, 0.1f, 30.5f);
        Pose(t, 0.12f, 31.5f);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(0, 30.5f, 0), t.rotation), 2);
        Assert.Equal(new Vector3(0.11f, 0, 0), t.position);
        Pose(t, 0.12f, 35f);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(0, 33.25f, 0), t.rotation), 2);
    }

    /// <summary>The tracker puts the object at its newest pose, then a frame runs.</summary>
    static void Pose(Transform t, float x, float yAngle)
    {
        t.position = new Vector3(x, 0, 0);
        t.rotation = Quaternion.Euler(0, yAngle, 0);
        Host.Frame(0.02f);
    }

    [Fact]
    public void J31_AlternativeFilters()
    {
        StopShaking steady = Add<StopShaking>("Tracked");
        // The component is disabled so the frames run none of its own updates, and each filter is
        // called by hand after its frame.
        steady.enabled = false;
        Transform t = steady.transform;
        // LateUpdate_test: a touch turns it on; of x = 0, 0, 0, 4 the outlier is dropped.
        float[] xs = { 0, 0, 0, 4 };
        // The touch on the first frame only turns the filter on; after x values of 0, 0, 0 and 4,
        // the position stays at 0.
        for (int i = 0; i < 4; i++)
        {
            t.position = new Vector3(xs[i], 0, 0);
            Host.Frame(0.02f, i == 0 ? new[] { new Touch { phase = TouchPhase.Began } } : new Touch[0]);
            steady.LateUpdate_test();
        }
        Assert.Equal(Vector3.zero, t.position);

        // LateUpdate_3 and LateUpdate_VersionAncienne: a second touch gives mode 2, weighting the
        // last three samples 1/4, 1/2, 1/4.
        StopShaking old = Add<StopShaking>("Old");
        old.enabled = false;
        // Each filter is a delegate bound to its component, so Target gives back the component
        // whose transform is moved.
        foreach (System.Action filter in new System.Action[] { steady.LateUpdate_3, old.LateUpdate_VersionAncienne })
        {
            Transform moved = ((StopShaking)filter.Target).transform;
            for (int i = 0; i < 3; i++)
            {
                moved.position = new Vector3(i * 2, 0, 0);
                // This reads as (i < 2 and old) or i == 0: old gets touches on its first two
                // frames and steady only on its first, which, with its touch above, is its second.
                bool touch = i < 2 && filter.Target == old || i == 0;
                Host.Frame(0.02f, touch ? new[] { new Touch { phase = TouchPhase.Began } } : new Touch[0]);
                filter();
            }
            // x goes 0, 2, 4, and 1/4 × 0 + 1/2 × 2 + 1/4 × 4 = 2.
            Assert.Equal(new Vector3(2, 0, 0), moved.position);
        }
    }
}
