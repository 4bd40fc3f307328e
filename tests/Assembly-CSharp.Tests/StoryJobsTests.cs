/*
 * Drives four story scenes through the shared SceneTest host, one test each: a microphone-blown
 * labyrinth ball, a six-slice sliding puzzle, a staircase of coloured steps played by swipes, and
 * a free-flying voyage among flowers. Each test builds its scene from bare GameObjects, wires the
 * fields the story scripts read, then advances time with Host.Frame and Run and checks state and
 * the count of played sounds. Story builds the SQ_Global_Manager, whose release flags tie the
 * scenes together. Drag, Swipe and FlyThrough turn one gesture or fly-through into a fixed
 * sequence of frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The story scenes: labyrinth, slice puzzle, coloured steps and voyage.</summary>
public class StoryJobsTests : SceneTest
{
    static SQ_Global_Manager Story()
    {
        // Each story test makes its own manager with the shared audio object, so Played counts
        // only this test's sounds.
        SQ_Global_Manager story = Add<SQ_Global_Manager>("SQ_MANAGER");
        story.audioMan = Audio();
        return story;
    }

    [Fact]
    public void J17_Labyrinth()
    {
        bool blowing = false;
        MicrophoneObject(true);
        // The microphone level follows the blowing flag, so the test can switch blowing on and off
        // between frames.
        Microphone.Hear(t => blowing ? 0.25f : 0f);
        SQ_Global_Manager story = Story();
        EditorPathScript path = Add<EditorPathScript>("Path");
        // Builds 26 waypoints along z from 20 to 45 at y -1, in order, for the ball to follow.
        for (int i = 0; i < 26; i++)
        {
            Transform point = new GameObject("P" + i).transform;
            point.parent = path.transform;
            point.position = new Vector3(0, -1, 20 + i);
            path.path_objs.Add(point);
        }
        MoveOnPathScript ball = Add<BoxCollider>("Ball").gameObject.AddComponent<MoveOnPathScript>();
        ball.PathToFollow = path;
        GameObject laby = new GameObject("Labyrinthe");
        laby.AddComponent<GetCameraTargetAngleScript>();
        SQ_Labyrinthe_MANAGER manager = laby.AddComponent<SQ_Labyrinthe_MANAGER>();
        manager.SQ_MANAGER = story;
        manager.labySceneDeFace = new GameObject("LabySceneDeFace");
        manager.ball = ball;
        manager.ballToRoll = new GameObject("BallToRoll").transform;
        manager.ballParticleSys = Add<ParticleSystem>("BallParticles");
        manager.openingAnimator = Add<Animator>("Opening");
        manager.explosionBall = new GameObject("ExplosionBall");
        manager.explosion = Add<ParticleSystem>("Explosion");
        manager.flower = Add<MeshRenderer>("LabyFlower").gameObject;

        Run(1f);
        // Starting at z 20 and moving at speed 7 for one second puts the ball near z 27, within
        // the range checked next.
        Assert.Equal(7f, manager.ballSpeed, 1);
        Assert.InRange(ball.transform.position.z, 25f, 29f);
        // A first touch on the ball only slows it and plays nothing; a second touch a second later
        // sets the speed to 10 and plays three sounds.
        Host.Frame(0.05f, TouchAt(ball.transform.position));
        Assert.True(manager.ballSpeed < 7f);
        Assert.Equal(0, Played());
        Run(1f);
        Host.Frame(0.05f, TouchAt(ball.transform.position));
        Assert.Equal(10f, manager.ballSpeed);
        Assert.Equal(3, Played());

        blowing = true;
        while (ball.CurrentWayPointID <= 24 && Time.time < 30f) Host.Frame(0.05f);
        blowing = false;
        // The explosion ball is up 6.5 seconds after blowing stops, and the flower is released
        // only in the next 1.5 seconds.
        Run(6.5f);
        Assert.True(manager.explosionBall.activeSelf);
        Assert.False(story.flowerReleased);
        Run(1.5f);
        Assert.True(story.flowerReleased);
        Assert.True(manager.flower.activeSelf);
        Assert.False(manager.explosionBall.activeSelf);
        // After a further 13.1 seconds the ball is back at the first waypoints, with the roll ball
        // shown and the flower hidden again.
        Run(13.1f);
        Assert.InRange(ball.CurrentWayPointID, 0, 1);
        Assert.True(manager.ballToRoll.gameObject.activeSelf);
        Assert.False(manager.flower.activeSelf);
    }

    /// <summary>A finger lays on the slice, slides dx along it, and lifts.</summary>
    static void Drag(SQ_MairieTrancheScript slice, float dx)
    {
        // The touch moves dx/40 world units at depth 40; the held-slice check below shows 0.05 of
        // these moving a slice by 2 local units.
        Vector3 start = new Vector3(0, slice.transform.position.y, 40);
        Vector3 end = start + new Vector3(dx / 40f, 0, 0);
        Host.Frame(0.05f, TouchAt(start, TouchPhase.Began, 1));
        Host.Frame(0.05f, TouchAt(end, TouchPhase.Moved, 1));
        Host.Frame(0.05f, TouchAt(end, TouchPhase.Ended, 1));
        // The half-second run lets the slice settle before the next drag or assertion.
        Run(0.5f);
    }

    [Fact]
    public void J20_SlicePuzzle()
    {
        SQ_Global_Manager story = Story();
        SQ_Mairie_MANAGER mairie = Add<SQ_Mairie_MANAGER>("Mairie");
        mairie.SQ_MANAGER = story;
        mairie.scene1 = new GameObject("Scene1");
        mairie.scene2 = new GameObject("Scene2");
        mairie.particleScene2 = Add<ParticleSystem>("Scene2Particles");
        mairie.whiteScreen = Add<MeshRenderer>("WhiteScreen").gameObject.AddComponent<SQ_CameraScreen>();
        GameObject slices = new GameObject("Slices");
        slices.transform.position = new Vector3(0, 0, 40);
        for (int i = 0; i < 6; i++)
        {
            // Six 20-wide slices stacked from y 5 down to y -5, two units apart.
            GameObject slice = Quad("Tranche" + i, new Vector3(0, 5 - 2 * i, 40), 20, 1.8f);
            slice.transform.parent = slices.transform;
            mairie.tranches.Add(slice.AddComponent<SQ_MairieTrancheScript>());
        }
        Host.Frame(0.05f);
        // Slice 0 stays at x 0 after a drag of 4.
        Drag(mairie.tranches[0], 4f);
        Assert.Equal(0f, mairie.tranches[0].transform.localPosition.x);

        for (int i = 1; i < 5; i++)
        {
            float x = mairie.tranches[i].transform.localPosition.x;
            Assert.NotEqual(0, mairie.tranches[i].currentPosition);
            // The first slice goes the long way round, past 10 and back in from -10.
            Drag(mairie.tranches[i], i == 1 ? 20f - x : -x);
            Assert.Equal(0, mairie.tranches[i].currentPosition);
            Assert.Equal(3 * i, Played());
        }
        // The puzzle locks with slices 1 to 4 placed and slice 5 never dragged, switching scene 1
        // for scene 2.
        Assert.True(mairie.puzzleIsLocked);
        Assert.True(mairie.scene2.activeSelf);
        Assert.False(mairie.scene1.activeSelf);
        // The puzzle locked within the last half second.
        Run(4.4f);
        // The sun is released between 4.4 and 5.6 seconds after the lock.
        Assert.False(story.sunReleased);
        Run(0.7f);
        Assert.True(story.sunReleased);
        Run(6.4f);
        // Near 11.5 seconds the white screen is partly transparent, and by 15.2 seconds the puzzle
        // is unlocked, scene 1 is back and slice 1 has left 0.
        Assert.InRange(mairie.whiteScreen.GetComponent<MeshRenderer>().material.color.a, 0.35f, 0.55f);
        Run(3.7f);
        Assert.False(mairie.puzzleIsLocked);
        Assert.True(mairie.scene1.activeSelf);
        Assert.NotEqual(0f, mairie.tranches[1].transform.localPosition.x);

        // A placed slice held away from 0 no longer counts as placed, and a finger that slides off
        // every collider and back leaves it where it was.
        SQ_MairieTrancheScript held = mairie.tranches[1];
        // Places the slice at 0 again, so the next small slide takes it off 0.
        Drag(held, -held.transform.localPosition.x);
        Vector3 on = new Vector3(0.1f, held.transform.position.y, 40);
        Host.Frame(0.05f, TouchAt(on, TouchPhase.Began, 1));
        Host.Frame(0.05f, TouchAt(on + new Vector3(0.05f, 0, 0), TouchPhase.Moved, 1));
        Assert.NotEqual(0, held.currentPosition);
        // A frame over empty space must not move the slice; when the finger comes back, the slice
        // stands 2 units from 0, as after the one 0.05 slide.
        Host.Frame(0.05f, TouchAt(new Vector3(0, 20, 40), TouchPhase.Moved, 1));
        Host.Frame(0.05f, TouchAt(on + new Vector3(0.05f, 0, 0), TouchPhase.Moved, 1));
        Assert.Equal(2f, held.transform.localPosition.x, 3);
    }

    /// <summary>A swipe on the quad; gives the notes played as the finger lifts.</summary>
    static int Swipe(float fromY, float toY)
    {
        // Touches on the collision quad at depth 20 and counts only the sounds played on the frame
        // where the finger lifts.
        Host.Frame(0.05f, TouchAt(new Vector3(0, fromY, 20), TouchPhase.Began));
        int before = Played();
        Host.Frame(0.05f, TouchAt(new Vector3(0, toY, 20), TouchPhase.Ended));
        return Played() - before;
    }

    [Fact]
    public void J22_ColouredSteps()
    {
        MicrophoneObject(false);
        Audio();
        GameObject villa = new GameObject("Villa");
        List<Transform> steps = new List<Transform>();
        for (int i = 0; i < 16; i++)
        {
            // Fifteen steps named Step_000 to Step_014 and a sixteenth named Decors, one unit
            // apart in height.
            Transform step = Add<MeshRenderer>(i < 15 ? "Step_" + i.ToString("000") : "Decors").transform;
            step.parent = villa.transform;
            step.localPosition = new Vector3(0, i, 50);
            steps.Add(step);
        }
        SQ_VillaDIsle isle = villa.AddComponent<SQ_VillaDIsle>();
        isle.QuadCollision = Quad("QuadCollision", new Vector3(0, 0, 20), 10, 10);
        isle.particleSys = Add<ParticleSystem>("Particles");
        Host.Frame(0.05f);
        // Two sounds play on the first frame before any touch.
        Assert.Equal(2, Played());
        Run(2.5f);

        // An upward swipe plays two notes and starts from the bottom: step 0 changes colour and
        // moves within 0.3 seconds while step 14 is unchanged.
        Assert.Equal(2, Swipe(-2, 2));
        Color first = Colour(steps[0]), last = Colour(steps[14]);
        Run(0.3f);
        Assert.NotEqual(first, Colour(steps[0]));
        Assert.NotEqual(new Vector3(0, 0, 50), steps[0].localPosition);
        Assert.Equal(last, Colour(steps[14]));
        Run(1.5f);
        // A swipe 1.8 seconds after the first plays no notes; by two seconds later the wave has
        // reached step 14 and step 0 is back in place.
        Assert.Equal(0, Swipe(2, -2));
        Run(2f);
        Assert.NotEqual(last, Colour(steps[14]));
        Assert.Equal(new Vector3(0, 0, 50), steps[0].localPosition);
        Color c = Colour(steps[0]), inverse = isle.particleSys.startColor;
        // The particle start colour is the inverse of step 0's colour in red and blue.
        Assert.Equal(1f - c.r, inverse.r, 4);
        Assert.Equal(1f - c.b, inverse.b, 4);

        // A downward swipe starts from the top: step 14 changes within 0.3 seconds while step 0
        // keeps its colour.
        Assert.Equal(2, Swipe(2, -2));
        first = Colour(steps[0]);
        last = Colour(steps[14]);
        Run(0.3f);
        Assert.Equal(first, Colour(steps[0]));
        Assert.NotEqual(last, Colour(steps[14]));
    }

    static Color Colour(Transform step) { return step.GetComponent<MeshRenderer>().material.color; }

    [Fact]
    public void J24_Voyage()
    {
        SQ_Global_Manager story = Story();
        GetCameraTargetAngleScript angles = Add<GetCameraTargetAngleScript>("Target");
        // The camera stands at z -1, so its rotation sets the angles that steer the player.
        angles.LookingCamera = new GameObject("AR Camera");
        angles.LookingCamera.transform.position = new Vector3(0, 0, -1);
        GameObject body = Add<BoxCollider>("Player").gameObject;
        body.GetComponent<BoxCollider>().isTrigger = true;
        SQ_VoyagePlayerScript player = body.AddComponent<SQ_VoyagePlayerScript>();
        player.SQ_MANAGER = story;
        player.CamAngleScript = angles;
        player.camera = new GameObject("PlayerCamera");
        player.camera.transform.parent = body.transform;
        player.targetLookAt = new GameObject("Centre").transform;
        player.transparentScreen = Add<MeshRenderer>("Screen").gameObject;
        player.colors.Add(new Color(1, 0.5f, 0, 1));
        player.explosionPS = Add<ParticleSystem>("Burst");
        player.playerPapillon = new GameObject("PlayerPapillon");
        player.fleurs = new GameObject("Fleurs");
        player.soleil = new GameObject("Soleil");
        player.papillons = new GameObject("Papillons");
        player.cadenasFleurs = new GameObject("CadenasFleurs");
        player.cadenasSoleil = new GameObject("CadenasSoleil");
        // The first frame builds 100 flowers within 80 units of the centre and 50 locks, and shows
        // the locks instead of the flowers.
        Host.Frame(0.05f);
        Assert.Equal(100, player.fleurs.transform.childCount);
        Assert.Equal(50, player.cadenasFleurs.transform.childCount);
        for (int i = 0; i < 100; i++) Assert.True(player.fleurs.transform.GetChild(i).localPosition.magnitude <= 80f);
        Assert.True(player.transparentScreen.activeSelf);
        Assert.False(player.fleurs.activeSelf);
        Assert.True(player.cadenasFleurs.activeSelf);
        Assert.False(player.playerPapillon.activeSelf);

        Vector3 before = body.transform.position;
        Run(1f);
        // Without the butterfly the player moves 0.8 units in one second.
        Assert.Equal(0.8f, Vector3.Distance(before, body.transform.position), 3);

        // Flowers released: flying through one hides it, with no burst before the butterfly.
        story.flowerReleased = true;
        Run(2f);
        Assert.True(player.fleurs.activeSelf);
        Assert.False(player.cadenasFleurs.activeSelf);
        Transform flower = FlyThrough(player, 0);
        Assert.Equal(0, Played());
        Assert.False(flower.GetComponent<MeshRenderer>().enabled);
        // A flower flown through is hidden and shown again within 2.1 seconds.
        Run(2.1f);
        Assert.True(flower.GetComponent<MeshRenderer>().enabled);

        story.butterflyReleased = true;
        // Put back at the centre so the faster flight stays inside the 50-unit bound.
        body.transform.position = Vector3.zero;
        Run(2f);
        Assert.True(player.playerPapillon.activeSelf);
        before = body.transform.position;
        Run(1f);
        // With the butterfly the speed rises to 4 units per second.
        Assert.Equal(4f, Vector3.Distance(before, body.transform.position), 3);
        angles.LookingCamera.transform.rotation = Quaternion.Euler(0, 0, 10);
        float yaw = player.GlobalYRotation;
        Run(1f);
        // A 10 degree camera roll turns the player's yaw by -40 degrees over one second.
        Assert.Equal(yaw - 40f, player.GlobalYRotation, 1);

        // Past 50 units from the centre it turns back.
        angles.LookingCamera.transform.rotation = Quaternion.identity;
        Run(0.2f);
        // Half a unit short of the 50-unit bound along its heading, so a few seconds of flight
        // take it past and it turns by more than 90 degrees.
        body.transform.position = body.transform.rotation * new Vector3(0, 0, 49.5f);
        yaw = player.GlobalYRotation;
        Run(3f);
        Assert.True(System.Math.Abs(player.GlobalYRotation - yaw) > 90f);

        int sounds = Played();
        flower = FlyThrough(player, 1);
        Assert.Equal(sounds + 3, Played());
        // With the butterfly, a flower flown through plays three sounds and sets off the burst
        // 0.375 of the flower's height above its position, in the first colour of the list.
        Near(flower.position + new Vector3(0, flower.localScale.y * 0.375f, 0), player.explosionPS.transform.position);
        Assert.Equal(player.colors[0], player.explosionPS.startColor);
    }

    /// <summary>Puts one flower far from the others and the player inside it for two frames.</summary>
    static Transform FlyThrough(SQ_VoyagePlayerScript player, int index)
    {
        Transform flower = player.fleurs.transform.GetChild(index);
        // At x 200 or more and z 200, the flower is far past the 80-unit spread of the others, so
        // only it is touched; distinct indices keep the flowers apart.
        flower.position = new Vector3(200 + 20 * index, 0, 200);
        player.transform.position = flower.position;
        // Two frames: the first puts the player inside the trigger, the second lets the reaction
        // follow.
        Host.Frame(0.05f);
        Host.Frame(0.05f);
        return flower;
    }
}
