/*
 * Smooths the jitter of a tracked object's transform. It keeps a short history of sampled
 * positions and rotations and writes a blended pose back each frame. The active LateUpdate blends
 * the last two samples, then holds the rotation at a saved pose while the newest sample stays
 * within the distance and angle thresholds of it. Once either threshold is crossed, the saved pose
 * is marked for replacement. The three other methods are alternative filters sharing the same
 * history lists and the actif mode counter, which a starting touch cycles through their modes,
 * where mode zero leaves the transform untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;






public class StopShaking : MonoBehaviour
{
	float distanceChange;
	float angleChange;

	public Text debugText;

	/// <summary>
	/// Window size for the history lists: LateUpdate and LateUpdate_3 remove before adding only
	/// when the count exceeds it, so they hold up to five samples, while LateUpdate_test keeps
	/// exactly four.
	/// </summary>
	private int maxPos = 4;

	private List<Vector3> lastPositions = new List<Vector3> ();
	private List<Quaternion> lastRotations = new List<Quaternion> ();

	private List<Vector3> lastGoodPositions = new List<Vector3>();
	private List<Quaternion> lastGoodRotations = new List<Quaternion>();

	public float positionChangeThreshold = 0.2f;
	public float angleChangeThreshold = 2f;
	/// <summary>
	/// True means the next LateUpdate pass stores the newest sample as the reference pose; it
	/// starts true so the first pass with two samples seeds that pose.
	/// </summary>
	bool ResetSavedRotation = true;
	Quaternion savedRotation = new Quaternion();
	Vector3 savedPosition = new Vector3();

	private string lastChangeReason = string.Empty;

	/// <summary>
	/// Smoothing mode shared by all filter methods; LateUpdate forces it to 1 every frame, while
	/// the touch handling in the other methods cycles it.
	/// </summary>
	int actif;
	float tmpNext;

	string txt2 = string.Empty;

	/// <summary>
	/// Samples the current transform, writes the midpoint of the last two samples, then may snap
	/// rotation back to the saved pose. Position is never snapped, only halved toward the previous
	/// sample.
	/// </summary>
	public void LateUpdate ()
	{
		actif = 1;

		if (lastPositions.Count > maxPos)
			lastPositions.RemoveAt(0);
		lastPositions.Add(transform.position);

		if (lastRotations.Count > maxPos)
			lastRotations.RemoveAt(0);
		lastRotations.Add(transform.rotation);

			// Example: if the last two sampled x positions are 1.0 and 1.4, the object is placed
			// at x = 1.2 this frame.
			if (actif == 1 )
			{
				if (lastRotations.Count >= 2)
				{
					Quaternion lerpRotationFinale = Quaternion.Lerp (lastRotations [lastRotations.Count - 2], lastRotations [lastRotations.Count - 1], 0.5f);
					transform.rotation = lerpRotationFinale;
					
					
					Vector3 lerpPositionFinale = Vector3.Lerp (lastPositions [lastPositions.Count - 2], lastPositions [lastPositions.Count - 1], 0.5f);
					transform.position = lerpPositionFinale;
				}
			}
		



		// Needs two samples both for the blend above and for indexing Count - 2 below.
		if (lastPositions.Count < 2)
			return;



		distanceChange = Vector3.Distance(lastPositions[lastPositions.Count - 2], lastPositions[lastPositions.Count - 1]);
		angleChange = Quaternion.Angle(lastRotations[lastRotations.Count - 2], lastRotations[lastRotations.Count - 1]);


		// Comparison is against the saved reference pose, not the previous frame, so slow drift
		// accumulates until it crosses a threshold instead of being absorbed frame by frame.
		distanceChange = Vector3.Distance(lastPositions[lastPositions.Count - 1], savedPosition);
		angleChange = Quaternion.Angle(lastRotations[lastRotations.Count - 1], savedRotation);



		string txt = "distance = " + distanceChange;
		txt += Environment.NewLine + "angle = " + angleChange;
		txt += Environment.NewLine + "angleChangeThreshold = " + angleChangeThreshold;

		// The reference is refreshed after the distances were measured, so a newly saved pose only
		// takes part in comparisons from the next frame on.
		if (ResetSavedRotation)
		{
			savedRotation = lastRotations[lastRotations.Count - 1];
			savedPosition = lastPositions[lastPositions.Count - 1];
			ResetSavedRotation = false;
		}


		txt += Environment.NewLine;
		// With the default thresholds 0.2 and 2: a sample 0.05 away and 1 degree off keeps the
		// saved rotation; a sample 0.3 away fails here and triggers the reset below.
		if (angleChange < angleChangeThreshold && distanceChange < positionChangeThreshold)
		{
			txt += "!!!!!!!!!!!!!!!!";
			// use previous
			transform.rotation = savedRotation;
		}

		txt += Environment.NewLine;
		// Exactly the complement of the test above, so each frame either holds the saved rotation
		// or requests a new reference, never both.
		if (angleChange >= angleChangeThreshold || distanceChange >= positionChangeThreshold)
		{
			txt += "XXXXXXXXXXXXXXXX";
			ResetSavedRotation = true;
			lastChangeReason = Environment.NewLine + ">>>> angleChange = " + angleChange + " // distanceChange = " + distanceChange;
		}

		txt += lastChangeReason;
	}


	/// <summary>
	/// Outlier-rejecting filter: a starting touch toggles actif between 0 and 1, and when active
	/// and four samples are present, the sample farthest from the group is dropped and the other
	/// three are averaged.
	/// </summary>
	public void LateUpdate_test ()
	{
		if (Input.touchCount > 0)
		{
			bool touchBegan = false;

			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					touchBegan = true;
				}
			}

			if (touchBegan)
			{
				actif += 1;
			}

			if(actif > 1) {
				actif = 0;
			}
		}


		// Trims to at most three before adding, so the lists hold exactly four once warmed up,
		// which the Count == 4 tests rely on.
		while (lastPositions.Count >= maxPos)
			lastPositions.RemoveAt(0);
		lastPositions.Add(transform.position);

		while (lastRotations.Count >= maxPos)
			lastRotations.RemoveAt(0);
		lastRotations.Add(transform.rotation);

			string txt = string.Empty;
		if (actif > 0)
		{

			if (lastPositions.Count == 4)
			{

				// Example: sampled x values 0, 0, 0, 4 give a mean of 1 and distances 1, 1, 1, 3,
				// so index 3 is dropped and the position becomes x = 0.
				Vector3 vm = (lastPositions [0] + lastPositions [1] + lastPositions [2] + lastPositions [3]) / 4.0f;

				float distanceMoyenne0 = Vector3.Distance (vm, lastPositions [0]);
				float distanceMoyenne1 = Vector3.Distance (vm, lastPositions [1]);
				float distanceMoyenne2 = Vector3.Distance (vm, lastPositions [2]);
				float distanceMoyenne3 = Vector3.Distance (vm, lastPositions [3]);


				lastGoodPositions = new List<Vector3> ();

				// Strict comparisons mean a tie for the largest distance leaves index 0 as the one
				// dropped.
				int indexTropGrand = 0;

				if (distanceMoyenne1 > distanceMoyenne0 && distanceMoyenne1 > distanceMoyenne2 && distanceMoyenne1 > distanceMoyenne3) {
					indexTropGrand = 1;
				}

				if (distanceMoyenne2 > distanceMoyenne0 && distanceMoyenne2 > distanceMoyenne1 && distanceMoyenne2 > distanceMoyenne3) {
					indexTropGrand = 2;
				}

				if (distanceMoyenne3 > distanceMoyenne0 && distanceMoyenne3 > distanceMoyenne1 && distanceMoyenne3 > distanceMoyenne2) {
					indexTropGrand = 3;
				}


				for (int xx = 0; xx < 4; xx++) {
					if (xx != indexTropGrand) {
						lastGoodPositions.Add (lastPositions [xx]);
					}
				}

				Vector3 lerpPositionFinale = (lastGoodPositions [0] + lastGoodPositions [1] + lastGoodPositions [2]) / 3.0f;
				transform.position = lerpPositionFinale;
			}


			if (lastRotations.Count == 4)
			{
				// Repeated half-way lerps weight the four rotations roughly 1/8, 3/8, 3/8, 1/8
				// (approximately, since Quaternion.Lerp normalizes), giving a centre estimate for
				// the outlier test.
				Quaternion lerpRotationFinale0 = Quaternion.Lerp (lastRotations [0], lastRotations [1], 0.5f);
				Quaternion lerpRotationFinale1 = Quaternion.Lerp (lastRotations [1], lastRotations [2], 0.5f);
				Quaternion lerpRotationFinale2 = Quaternion.Lerp (lastRotations [2], lastRotations [3], 0.5f);

				lerpRotationFinale0 = Quaternion.Lerp (lerpRotationFinale0, lerpRotationFinale1, 0.5f);
				lerpRotationFinale2 = Quaternion.Lerp (lerpRotationFinale1, lerpRotationFinale2, 0.5f);

				Quaternion lerpRotationFinale = Quaternion.Lerp (lerpRotationFinale0, lerpRotationFinale2, 0.5f);


				float angleEcart0 = Quaternion.Angle (lerpRotationFinale, lastRotations [0]);
				float angleEcart1 = Quaternion.Angle (lerpRotationFinale, lastRotations [1]);
				float angleEcart2 = Quaternion.Angle (lerpRotationFinale, lastRotations [2]);
				float angleEcart3 = Quaternion.Angle (lerpRotationFinale, lastRotations [3]);


				lastGoodRotations = new List<Quaternion> ();

				int indexTropGrand2 = 0;

				if (angleEcart1 > angleEcart0 && angleEcart1 > angleEcart2 && angleEcart1 > angleEcart3) {
					indexTropGrand2 = 1;
				}

				if (angleEcart2 > angleEcart0 && angleEcart2 > angleEcart1 && angleEcart2 > angleEcart3) {
					indexTropGrand2 = 2;
				}

				if (angleEcart3 > angleEcart0 && angleEcart3 > angleEcart1 && angleEcart3 > angleEcart2) {
					indexTropGrand2 = 3;
				}


				for (int xx = 0; xx < 4; xx++) {
					if (xx != indexTropGrand2) {
						lastGoodRotations.Add (lastRotations [xx]);
					}
				}

				// Same blending on the three kept rotations weights them about 1/4, 1/2, 1/4.
				lerpRotationFinale0 = Quaternion.Lerp (lastGoodRotations [0], lastGoodRotations [1], 0.5f);
				lerpRotationFinale1 = Quaternion.Lerp (lastGoodRotations [1], lastGoodRotations [2], 0.5f);

				lerpRotationFinale = Quaternion.Lerp (lerpRotationFinale0, lerpRotationFinale1, 0.5f);
				transform.rotation = lerpRotationFinale;
			}
		}
	}

	/// <summary>
	/// Three-mode filter: a starting touch cycles actif 0, 1, 2, 0. Mode 1 uses the midpoint of the
	/// last two samples, and mode 2 uses a weighted blend of the last three.
	/// </summary>
	public void LateUpdate_3 ()
	{
		if (Input.touchCount > 0)
		{
			bool touchBegan = false;

			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					touchBegan = true;
				}
			}

			if (touchBegan)
			{
				actif += 1;
			}

			if(actif > 2) {
				actif = 0;
			}
		}


		if (lastPositions.Count > maxPos)
			lastPositions.RemoveAt(0);
		lastPositions.Add(transform.position);

		if (lastRotations.Count > maxPos)
			lastRotations.RemoveAt(0);
		lastRotations.Add(transform.rotation);

		if (actif == 1)
		{
			if (lastRotations.Count >= 2)
			{
				Quaternion lerpRotationFinale = Quaternion.Lerp (lastRotations [lastRotations.Count - 2], lastRotations [lastRotations.Count - 1], 0.5f);
				transform.rotation = lerpRotationFinale;


				Vector3 lerpPositionFinale = Vector3.Lerp (lastPositions [lastPositions.Count - 2], lastPositions [lastPositions.Count - 1], 0.5f);
				transform.position = lerpPositionFinale;
			}
		}

		// Needs three samples because it reads Count - 3.
		if (actif == 2) {
			if (lastRotations.Count >= 3)
			{
				Quaternion lerpRotationFinale = Quaternion.Lerp (lastRotations [lastRotations.Count - 2], lastRotations [lastRotations.Count - 1], 0.5f);
				Quaternion lerpRotationFinale2 = Quaternion.Lerp (lastRotations [lastRotations.Count - 3], lastRotations [lastRotations.Count - 2], 0.5f);

				// Blending the two midpoints weights the samples 1/4, 1/2, 1/4 from oldest to
				// newest, for example x values 0, 2, 4 give x = 2.
				lerpRotationFinale = Quaternion.Lerp (lerpRotationFinale, lerpRotationFinale2, 0.5f);


				transform.rotation = lerpRotationFinale;


				Vector3 lerpPositionFinale = Vector3.Lerp (lastPositions [lastPositions.Count - 2], lastPositions [lastPositions.Count - 1], 0.5f);
				Vector3 lerpPositionFinale2 = Vector3.Lerp (lastPositions [lastPositions.Count - 3], lastPositions [lastPositions.Count - 2], 0.5f);

				lerpPositionFinale = Vector3.Lerp (lerpPositionFinale, lerpPositionFinale2, 0.5f);
				transform.position = lerpPositionFinale;
			}
		}

	}



	/// <summary>
	/// Same three-mode filter as LateUpdate_3, with identical touch cycling and blending.
	/// </summary>
	public void LateUpdate_VersionAncienne ()
	{
		if (Input.touchCount > 0)
		{
			bool touchBegan = false;

			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					touchBegan = true;
				}
			}

			if (touchBegan)
			{
				actif += 1;
			}

			if(actif > 2) {
				actif = 0;
			}
		}


		if (lastPositions.Count > maxPos)
			lastPositions.RemoveAt(0);
		lastPositions.Add(transform.position);

		if (lastRotations.Count > maxPos)
			lastRotations.RemoveAt(0);
		lastRotations.Add(transform.rotation);

		if (actif == 1)
		{
			if (lastRotations.Count >= 2)
			{
				Quaternion lerpRotationFinale = Quaternion.Lerp (lastRotations [lastRotations.Count - 2], lastRotations [lastRotations.Count - 1], 0.5f);
				transform.rotation = lerpRotationFinale;


				Vector3 lerpPositionFinale = Vector3.Lerp (lastPositions [lastPositions.Count - 2], lastPositions [lastPositions.Count - 1], 0.5f);
				transform.position = lerpPositionFinale;
			}
		}

		if (actif == 2) {
			if (lastRotations.Count >= 3)
			{
				Quaternion lerpRotationFinale = Quaternion.Lerp (lastRotations [lastRotations.Count - 2], lastRotations [lastRotations.Count - 1], 0.5f);
				Quaternion lerpRotationFinale2 = Quaternion.Lerp (lastRotations [lastRotations.Count - 3], lastRotations [lastRotations.Count - 2], 0.5f);

				lerpRotationFinale = Quaternion.Lerp (lerpRotationFinale, lerpRotationFinale2, 0.5f);


				transform.rotation = lerpRotationFinale;


				Vector3 lerpPositionFinale = Vector3.Lerp (lastPositions [lastPositions.Count - 2], lastPositions [lastPositions.Count - 1], 0.5f);
				Vector3 lerpPositionFinale2 = Vector3.Lerp (lastPositions [lastPositions.Count - 3], lastPositions [lastPositions.Count - 2], 0.5f);

				lerpPositionFinale = Vector3.Lerp (lerpPositionFinale, lerpPositionFinale2, 0.5f);
				transform.position = lerpPositionFinale;
			}
		}

	}
}
