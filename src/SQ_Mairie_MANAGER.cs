/*
 * Runs the slice puzzle: Restart scatters the slices to random even offsets and fixes slices 0 and
 * 5 at 0, and each frame the manager counts the slices reporting position 0. A rising count plays
 * a sound. Six in place lock the puzzle and start scene 2, which slides forward over five seconds
 * and sets the global sunReleased flag. At 15 s it returns to the puzzle while a white screen
 * fades in and out.
 */
using UnityEngine;
using System.Collections.Generic;

public class SQ_Mairie_MANAGER : MonoBehaviour {
	public	SQ_Global_Manager SQ_MANAGER;
	
	public bool puzzleIsLocked;
	public bool readyToPlay;
	public GameObject scene1;
	public GameObject scene2;
	public ParticleSystem particleScene2;
	public SQ_CameraScreen whiteScreen;
	public List<SQ_MairieTrancheScript> tranches = new List<SQ_MairieTrancheScript>();

	private bool inScene2;
	private bool inTransition;
	private float scene2BeginTime;
	bool tranchesAreInPlace;
	int previousNbTranchesInPlace;
	int nbTranchesInPlace;

	private bool sunUnlocked;

	void Start () {
		foreach (SQ_MairieTrancheScript p in tranches)
			p.MairieManager = this;

		Restart();
	}

	void Restart ()
	{
		puzzleIsLocked = false;
		scene1.SetActive(true);
		scene2.SetActive(false);
		particleScene2.Stop(true);
		foreach (SQ_MairieTrancheScript p in tranches)
			p.SetToPosition((int) (Random.Range(1,5) * 2 * Mathf.Sign(Random.Range(-1f,1f))));

		// Needs at least six slices; slices 0 and 5 start solved and locked.
		tranches[0].SetToRightPosition();
		tranches[0].locked = true;
		tranches[5].SetToRightPosition();
		tranches[5].locked = true;

        int   k = 0;
        foreach (SQ_MairieTrancheScript p in tranches)
            if (p.currentPosition == 0)
                k++;

        nbTranchesInPlace = k;
        previousNbTranchesInPlace = k;
		readyToPlay = true;

		inScene2 = false;

	}
	void SwitchToScene2 ()
	{
		sunUnlocked = false;
		scene1.SetActive(false);
		scene2.SetActive(true);
		scene2.transform.localPosition = Vector3.zero;
		particleScene2.Stop(true);
		scene2BeginTime = Time.time;
	
		inScene2 = true;
		inTransition = true;
	}
	void Switch2Scene1 ()
	{
        Restart(); 	
	}

	void Update () {
		if (inScene2) UpdateScene2();
		else
		{
			if (readyToPlay) CheckIfTranchesAreInPlace();
		}

		// Runs outside the scene check, so the fade-out keeps playing after the return to scene 1
		// at 15 s.
		if (inTransition) UpdateTransition();
	}

	void CheckIfTranchesAreInPlace()
	{
		int		nbTranchesFine = 0;
		foreach (SQ_MairieTrancheScript p in tranches)
			if (p.currentPosition == 0)
				nbTranchesFine ++;

        previousNbTranchesInPlace = nbTranchesInPlace;
        nbTranchesInPlace = nbTranchesFine;

        if (nbTranchesInPlace > previousNbTranchesInPlace)
            SQ_MANAGER.PlaySoundTEST();

        // The count of six includes the two locked slices.
        tranchesAreInPlace = nbTranchesFine == 6;
		if (tranchesAreInPlace)
		{
			puzzleIsLocked = true;
			SwitchToScene2 ();
		}
	}

	void UpdateScene2()
	{
		scene1.SetActive(false);
		if (Time.time < scene2BeginTime + 5f)
		{
			float 	f = (Time.time - scene2BeginTime) / 5f;
					f = Mathf.Pow(Mathf.Sin(f * Mathf.PI / 2f),3);
			scene2.transform.localPosition = new Vector3(0f, 0f, Mathf.Lerp(0f, -1f, f));
		}

		if (Time.time > scene2BeginTime + 5f)
		{	scene2.transform.localPosition = new Vector3(0f, 0f, -1f);
			// Restarts the particles whenever none are alive after the first five seconds.
			if (!particleScene2.IsAlive()) particleScene2.Play(true);

			if(!sunUnlocked)
			{
				SQ_MANAGER.sunReleased = true;
				SQ_MANAGER.PlaySound_SQ_SunReleased();
				sunUnlocked = true;

			}

			// Particules and sun
		}

		if (Time.time > scene2BeginTime + 15f)
		{
			Switch2Scene1();
		}

	}

	void UpdateTransition()
	{
		// Alpha rises from 10 s and reaches 1 at 14 s, then falls from 15 s to 0 at 17 s; after 15
		// s both branches run and the second one wins.
		if (Time.time > scene2BeginTime + 10f)
		{
			float f = (Time.time - scene2BeginTime - 10f)/4f;
			whiteScreen.SetAlpha(f);
		}
		if (Time.time > scene2BeginTime + 15f)
		{
			float f = 1f - (Time.time - scene2BeginTime - 15f)/2f;
			whiteScreen.SetAlpha(f);
		}

		if (Time.time > scene2BeginTime + 17f)
			inTransition = false;


	}

}
