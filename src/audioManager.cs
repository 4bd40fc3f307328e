/*
 * Plays short note patterns from the notes clip array through this object's AudioSource. Immediate
 * notes go straight to PlayOneShot. Delayed notes become SoundToPlay entries in notesAJouer, which
 * Update counts down each frame and plays once their wait drops below zero. Other scripts reach
 * the instance through GetCurrentManager, which looks up the object named audioMANAGER.
 */
using UnityEngine;

/// <summary>
/// One pending note: an index into notes and the seconds left before it plays.
/// </summary>
public class SoundToPlay
{
    public SoundToPlay(int note, float waitTime)
    {
        this.noteNum = note;
        this.timeToWait = waitTime;
    }
    public int noteNum;
    public float timeToWait;

    public void Update(float deltaTime)
    {
        timeToWait -= deltaTime;
    }
}

public class audioManager : MonoBehaviour {

    System.Collections.Generic.List<SoundToPlay> notesAJouer = new System.Collections.Generic.List<SoundToPlay>();

    public AudioClip[] notes;

    int notesPlayed = 0;

    int currentNote;

    public int[] melodieA = new int[] { 10, 14, 17, 12, 16, 19, 9, 13, 16};
    public int melodieCursor = 0;

    /// <summary>
    /// If no object has that name, GetComponent on the null result throws and the catch returns
    /// null, so callers must check.
    /// </summary>
    public static audioManager GetCurrentManager()
    {
        audioManager TargetManager = null;
        try
        {
            GameObject managerObject = GameObject.Find("audioMANAGER");
            TargetManager = managerObject.GetComponent<audioManager>();
        }
        catch (System.Exception)
        {
            TargetManager = null;
        }
        return TargetManager;
    }

	// Use this for initialization
	void Start () {
		
	}

    public void PlaySoundCristalArriving()
    {
        this.PlaySoundEvent(8, 20, 8);
    }

    public void PlaySoundButterfly()
    {
        this.PlaySoundEvent(24, 36, 4);
    }

    /// <summary>
    /// Plays a three-note chord around the next melody step at offsets +2, +7 and −7, then advances
    /// a cursor that wraps after the ninth entry. Entry 9 reaches index 2 and entry 19 reaches 26,
    /// so notes needs at least 27 clips.
    /// </summary>
    public void PlaySoundQuad()
    {
        int rootNote = Random.Range(15, 25);
        rootNote = this.melodieA[this.melodieCursor++];
        if(this.melodieCursor >= this.melodieA.Length)
        {
            this.melodieCursor = 0;
        }
        GetComponent<AudioSource>().PlayOneShot(notes[rootNote + 2]);
        GetComponent<AudioSource>().PlayOneShot(notes[rootNote + 7]);
        GetComponent<AudioSource>().PlayOneShot(notes[rootNote - 7]);
    }

    public void _PlaySoundEvent(int NoteMin, int NoteMax)
    {
        PlaySoundEvent(NoteMin, NoteMax, 0);
    }

    /// <summary>
    /// Uses all five intervals 0, 2, 3, 5 and 7 above a random base note, in random order without
    /// repeats: two sound at once and three follow at cumulative delays. Each delay step is 0.2 to
    /// 0.6 seconds, plus 0.4 when longueur exceeds 4, so PlaySoundCristalArriving spaces notes 0.6
    /// to 1.0 seconds apart.
    /// </summary>
    public void PlaySoundEvent(int min, int max, int longueur)
    {
        float offset = 0;

        if(longueur > 4)
        {
            offset = 0.4f;
        }

        System.Collections.Generic.List<int> towersAvail = new System.Collections.Generic.List<int>();
        towersAvail.Add(0);
        towersAvail.Add(2);
        towersAvail.Add(3);
        towersAvail.Add(5);
        towersAvail.Add(7);


        // The exclusive upper bound keeps suffix at most max − 7, so the highest note never passes
        // max; for the butterfly call, suffix runs from 24 to 29.
        int suffix = Random.Range(min, max-6);

        int RandomIndexSelectedTower = 0;

        int TowerSelected = 0;

        float timeToWait = 0;

        RandomIndexSelectedTower = Random.Range(0, towersAvail.Count);
        TowerSelected = towersAvail[RandomIndexSelectedTower] + suffix;
        towersAvail.RemoveAt(RandomIndexSelectedTower);

        GetComponent<AudioSource>().PlayOneShot(notes[TowerSelected]);

        RandomIndexSelectedTower = Random.Range(0, towersAvail.Count);
        TowerSelected = towersAvail[RandomIndexSelectedTower] + suffix;
        towersAvail.RemoveAt(RandomIndexSelectedTower);

        GetComponent<AudioSource>().PlayOneShot(notes[TowerSelected]);

        timeToWait += Random.Range(1, 4) * 0.2f + offset;
        RandomIndexSelectedTower = Random.Range(0, towersAvail.Count);
        TowerSelected = towersAvail[RandomIndexSelectedTower] + suffix;
        towersAvail.RemoveAt(RandomIndexSelectedTower);

        this.notesAJouer.Add(new SoundToPlay(TowerSelected, timeToWait));

        timeToWait += Random.Range(1, 4) * 0.2f + offset;

        RandomIndexSelectedTower = Random.Range(0, towersAvail.Count);
        TowerSelected = towersAvail[RandomIndexSelectedTower] + suffix;
        towersAvail.RemoveAt(RandomIndexSelectedTower);

        this.notesAJouer.Add(new SoundToPlay(TowerSelected, timeToWait));

        timeToWait += Random.Range(1, 4) * 0.2f + offset;
        RandomIndexSelectedTower = Random.Range(0, towersAvail.Count);
        TowerSelected = towersAvail[RandomIndexSelectedTower] + suffix;
        towersAvail.RemoveAt(RandomIndexSelectedTower);

        this.notesAJouer.Add(new SoundToPlay(TowerSelected, timeToWait));
    }

    public void PlaySound(int note)
    {
        GetComponent<AudioSource>().PlayOneShot(notes[note]);
    }

    void PlaySound()
    {
        // Picks from all but the last three clips, leaving room for the +2 note added 30% of the
        // time.
        currentNote = UnityEngine.Random.Range(0,notes.Length-3);

        GetComponent<AudioSource>().PlayOneShot(notes[currentNote]);

        if(UnityEngine.Random.value > 0.7f)
        {
            GetComponent<AudioSource>().PlayOneShot(notes[currentNote + 2]);
        }
    }

	// Update is called once per frame
	void Update () {

        // Walking backwards lets RemoveAt drop played entries without skipping the next one.
        for (int i = this.notesAJouer.Count - 1; i >= 0; i--)
        {
            this.notesAJouer[i].Update(Time.deltaTime);
            if(notesAJouer[i].timeToWait < 0)
            {
                int Note = notesAJouer[i].noteNum;
                this.notesAJouer.RemoveAt(i);

                GetComponent<AudioSource>().PlayOneShot(notes[Note]);

            }
        }

	}
}
