/*
 * Checks the microphone readers and the music through frames fed with made-up input signals.
 * Microphone.Hear supplies the sample for each time, and the tests switch the microphone on or
 * change settings between runs, then read loudness, the running average and the restart count. The
 * music tests count the clips the audioMANAGER's AudioSource was asked to play after each call,
 * including notes that arrive over later frames. The story test ties the three release flags to
 * one level and the story sounds to the same audio manager.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The microphone and the music.</summary>
public class SoundJobsTests : SceneTest
{
    [Fact]
    public void J3_MicrophoneBlow()
    {
        H_MicrophoneInput microphone = MicrophoneObject(false);
        // Silent for the first second, then a square wave that flips between 0.25 and -0.25 each
        // millisecond; while switched off, the microphone must still read 0 after 2 s.
        Microphone.Hear(t => t < 1f ? 0f : (t * 1000f % 2f < 1f ? 0.25f : -0.25f));
        Run(2f);
        Assert.Equal(0f, microphone.loudness);
        Assert.False(microphone.UserBlowOnScreenDetected());

        microphone.MainOptions.MicrophoneActivated = true;
        Host.Frame(0.05f);
        // One frame after switching on, loudness is 250 while the average is 250/15, about 16.7;
        // after 1 s of frames the average has reached 250.
        Assert.Equal(250f, microphone.loudness, 1);
        Assert.Equal(250f / 15f, microphone.averageLoudness, 1);
        Run(1f);
        Assert.Equal(250f, microphone.averageLoudness, 1);
        // With the default threshold of 1, a reading of 250 is a blow; raising the threshold to
        // 300, above the reading, stops detection at once with no extra frame.
        Assert.True(microphone.UserBlowOnScreenDetected());
        microphone.MainOptions.MicrophoneBlowThreshold = 300f;
        Assert.False(microphone.UserBlowOnScreenDetected());

        // The microphone restarts once within the next 7.5 s and keeps reading 250 after it; no
        // further restart comes in the following 59 s, then one comes in the 2 s after that.
        Assert.Equal(0, microphone.NBRestartSound);
        Run(7.5f);
        Assert.Equal(1, microphone.NBRestartSound);
        Assert.Equal(250f, microphone.loudness, 1);
        Run(59f);
        Assert.Equal(1, microphone.NBRestartSound);
        Run(2f);
        Assert.Equal(2, microphone.NBRestartSound);
    }

    [Fact]
    public void J4_OldMicrophoneLevel()
    {
        Z_MainOptions options = Add<Z_MainOptions>("MAINOPTIONS");
        H_MicrophoneInput_old microphone = Add<H_MicrophoneInput_old>("MICROPHONE");
        microphone.MainOptions = options;
        // A steady level of 0.2 reads as 20 after two 0.25 s frames at the default sensitivity of
        // 1.
        float level = 0.2f;
        Microphone.Hear(t => level);
        Run(0.5f, 0.25f);
        Assert.Equal(20f, microphone.loudness, 2);
        // Lowering the sensitivity to 0.75 and then 0.25 gives 18 and 16, one frame each, and 0
        // turns the reading off entirely.
        options.MicrophoneSensitivity = 0.75f;
        Host.Frame(0.25f);
        Assert.Equal(18f, microphone.loudness, 2);
        options.MicrophoneSensitivity = 0.25f;
        Host.Frame(0.25f);
        Assert.Equal(16f, microphone.loudness, 2);
        options.MicrophoneSensitivity = 0f;
        Host.Frame(0.25f);
        Assert.Equal(0f, microphone.loudness);

        // Back at sensitivity 1, a level of 0.8 reads 50 rather than 80, and this frame also
        // brings the first restart; 1.75 s more bring the second.
        options.MicrophoneSensitivity = 1f;
        level = 0.8f;
        Host.Frame(0.25f);
        Assert.Equal(50f, microphone.loudness);
        Assert.Equal(1, microphone.NBRestartSound);
        Run(1.75f, 0.25f);
        Assert.Equal(2, microphone.NBRestartSound);
    }

    [Fact]
    public void J15_Music()
    {
        // Audio gives 40 note clips; played lists each clip the AudioSource was asked to play, in
        // order.
        audioManager audio = Audio();
        List<AudioClip> played = audio.GetComponent<AudioSource>().played;
        Assert.Same(audio, audioManager.GetCurrentManager());

        // A quad sound plays three notes at once, 12, 17 and 3 on the first call; on the second
        // call its third note, index 5 in the list, is note 7. PlaySound plays just the note asked
        // for.
        audio.PlaySoundQuad();
        Assert.Equal(new[] { audio.notes[12], audio.notes[17], audio.notes[3] }, played);
        audio.PlaySoundQuad();
        Assert.Equal(audio.notes[7], played[5]);
        audio.PlaySound(7);
        Assert.Same(audio.notes[7], played[6]);

        played.Clear();
        // An event sound plays two notes at once and the other three later: there is nothing more
        // after 0.15 s and all five have played within 2 s. The five are different and form lowest
        // + 0, 2, 3, 5 and 7, with lowest between 24 and 29.
        audio.PlaySoundEvent(24, 36, 4);
        Assert.Equal(2, played.Count);
        Host.Frame(0.15f);
        Assert.Equal(2, played.Count);
        Run(2f, 0.1f);
        Assert.Equal(5, played.Count);
        HashSet<int> notes = new HashSet<int>();
        foreach (AudioClip clip in played) notes.Add(System.Array.IndexOf(audio.notes, clip));
        Assert.Equal(5, notes.Count);
        int lowest = int.MaxValue;
        foreach (int n in notes) lowest = System.Math.Min(lowest, n);
        Assert.InRange(lowest, 24, 29);
        foreach (int n in new[] { 0, 2, 3, 5, 7 }) Assert.Contains(lowest + n, notes);

        played.Clear();
        // The crystal sound spreads five notes over time, two in the first 0.55 s; the butterfly
        // sound then plays two at once.
        audio.PlaySoundCristalArriving();
        Run(0.55f, 0.1f);
        Assert.Equal(2, played.Count);
        Run(3f, 0.1f);
        Assert.Equal(5, played.Count);
        audio.PlaySoundButterfly();
        Assert.Equal(7, played.Count);

        // Reset clears the scene, so no current manager is found afterwards.
        Host.Reset();
        Assert.Null(audioManager.GetCurrentManager());
    }

    [Fact]
    public void J16_StoryFlagsAndSounds()
    {
        SQ_Global_Manager story = Add<SQ_Global_Manager>("SQ_MANAGER");
        story.audioMan = Audio();
        // globalReleasedLevel counts the three released flags in thirds: one set gives 1/3, and
        // all three give 1.
        Assert.Equal(0f, story.globalReleasedLevel);
        story.butterflyReleased = true;
        Assert.Equal(1f / 3f, story.globalReleasedLevel);
        story.sunReleased = true;
        Assert.Equal(2f / 3f, story.globalReleasedLevel);
        story.flowerReleased = true;
        Assert.Equal(1f, story.globalReleasedLevel);

        // The three release sounds play 6 clips between them; the five other story sounds play 15
        // more, 21 in all.
        story.PlaySound_SQ_ButterflyReleased();
        story.PlaySound_SQ_FlowersReleased();
        story.PlaySound_SQ_SunReleased();
        Assert.Equal(6, Played());
        story.PlaySound_SQ_LabyrintheBallTouched();
        story.PlaySound_SQ_LabyrintheBallLaunched();
        story.PlaySound_SQ_MairieSingleSliceInPlace();
        story.PlaySound_SQ_BuffetQuadTouched();
        story.PlaySoundTEST();
        Assert.Equal(21, Played());

        // One frame of SQ_ResetStory brings the level back to 0.
        SQ_ResetStory reset = Add<SQ_ResetStory>("Reset");
        reset.SQ_Manager = story;
        Host.Frame(0.02f);
        Assert.Equal(0f, story.globalReleasedLevel);
    }
}
