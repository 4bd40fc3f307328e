/*
 * Builds procedural flowers and keeps a wind value drifting. One flower appears at a random point
 * on start and another wherever a touch ray hits QuadCollision. Each flower is a FleurComplete
 * root with four chained stem segments topped by three nested petal rings, all starting
 * transparent and fading in. Every segment and ring follows the root's G_GeometrieElement phase
 * with a growing lag. Once Fleurs holds NbFleursMax flowers, the oldest is handed to
 * G_FlowerFadeOut.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lien.G
{
	public class G_GeometrieGenerator : MonoBehaviour {

		public Texture TextureDeBase;

		public GameObject QuadCollision;
		public float WindPower;
		private float WindEvol;
		private float WindOrientation = 1;
		private bool changeOrientation;
		private int NbPetales = 5;
		private int NbSubTiges = 1;

		public int NbFleursMax = 3;
		public float FleursScale = 1f;

		public float TailleCadre = 30;

		List<GameObject> Fleurs = new List<GameObject> ();

		private bool isblack = true;

		// Use this for initialization
		void Start () {
			GenerateGeometrie (new Vector3 (Random.Range (-10, 10), Random.Range (-10, 10), 0));

		}

		// Update is called once per frame
		void Update () {

			foreach ( Touch touch in Input.touches ) {
				if ( touch.phase == TouchPhase.Began ) {
					// Construct a ray from the current touch coordinates
					Ray r = Camera.main.ScreenPointToRay (touch.position);
					RaycastHit info;
					if (Physics.Raycast (r, out info)) {
						Debug.Log ("RAYCAST HIT = " + info.point.x + " / " + info.point.y + " / " + info.point.z);
						if (info.collider.gameObject == this.QuadCollision.gameObject) {
							GenerateGeometrie(this.transform.InverseTransformPoint(info.point));
						}
					}

				}
			}


			UpdateWind();
		}

		/// <summary>
		/// Random walk: each frame has a 1% chance to start a reversal, and about half of frames
		/// raise WindEvol by up to 0.1 while it is below 0.3. During a reversal WindEvol halves
		/// each frame until under 0.05, then the direction flips; from 0.35 that takes three
		/// frames.
		/// </summary>
		void UpdateWind()
		{
			float verif = Random.Range (0f, 1f);

			if (!changeOrientation) {
				if (verif > 0.99f) {
					changeOrientation = true;
				}

				if (verif > 0.5f && WindEvol < 0.3f) {
					WindEvol += Random.Range (0f, 0.1f);
				}
			} else {
				WindEvol /= 2;
				if (Mathf.Abs (WindEvol) < 0.05f) {
					changeOrientation = false;
					WindOrientation *= -1;
				}
			}
			WindPower += Time.deltaTime * WindEvol * WindOrientation;
		}

		void GenerateGeometrie()
		{
			GenerateGeometrie (new Vector3(0,0,0));
		}

		/// <summary>
		/// G_FlowerFadeIn is disabled so it stops raising alpha against the fade-out, which later
		/// destroys the object.
		/// </summary>
		void RemoveOldFlower()
		{
			if (Fleurs.Count > 0) {
				
	
				Fleurs [0].AddComponent<G_FlowerFadeOut> ();
				G_FlowerFadeIn fadeIn = Fleurs [0].GetComponent<G_FlowerFadeIn> ();
				if (fadeIn != null) {
					fadeIn.enabled = false;
				}

				Fleurs.RemoveAt (0);

			}
		}

		void GenerateGeometrie(Vector3 pointCentral)
		{
			// With TailleCadre 30 and a touch at y = -5, PercentageY is 10/30 ≈ 0.33, which is
			// under 0.75 and 0.5, so the two lowest stem segments get hidden renderers.
			float PercentageY = (pointCentral.y+(TailleCadre/2f)) / TailleCadre;

			int NbTigesToTrash = 0;
			//PercentageY = percentage du cadre parcouru en hauteur

			if(PercentageY < 0.75f)
			{
				NbTigesToTrash++;
			}
			if(PercentageY < 0.50f)
			{
				NbTigesToTrash++;
			}
			if(PercentageY < 0.25f)
			{
				NbTigesToTrash++;
			}
			Debug.Log("tige cachee");

			if (Fleurs.Count >= NbFleursMax) {
				RemoveOldFlower ();
			}

			int decalTemps = 0;

			NbSubTiges = Random.Range (2, 8);
			NbPetales = Random.Range (3, 8);

			float TailleDesFlorraisons = Random.Range (0f, 1f);

			pointCentral.y -= FleursScale*20;
			pointCentral.z += 0.2f;
			GameObject FleurComplete = new GameObject ("FleurComplete");
			FleurComplete.transform.parent = this.transform;
			FleurComplete.transform.localPosition = pointCentral;
			FleurComplete.AddComponent<G_FlowerFadeIn> ();

			Fleurs.Add (FleurComplete);

			G_GeometrieElement geoElement = FleurComplete.AddComponent<G_GeometrieElement> ();
			geoElement.temps = Time.time + 0.5f;
			geoElement.intensite = 0.3f;
			geoElement.GeoGen = this;

			GameObject currentTige = FleurComplete;

			int nbTiges = 4;
			// Each segment is parented to the previous one and raised 0.5 in its parent's space,
			// so local rotations add up along the stem. Intensities come out 0, 0.5, 1 and 1.5
			// with DecalTemps 1 to 4, so the top bends and lags most.
			for (int i = 1; i <= nbTiges; i++) {
				GameObject tige = Instantiate (Resources.Load ("G_GeometrieGen/G_Tige", typeof(GameObject))) as GameObject;
				tige.transform.parent = currentTige.transform;
				tige.transform.localPosition = new Vector3 (0, 0.5f, 0);
				tige.GetComponent<Renderer> ().material.color = new Color (0f, 0f, 0f, 0f);

				G_GeometrieSubElement subElement = tige.AddComponent<G_GeometrieSubElement> ();

				subElement.intensite = (decalTemps * 0.5f);
				subElement.rootElement = geoElement;
				subElement.DecalTemps = ++decalTemps;

                if (NbTigesToTrash >0)
                {
                    Debug.Log("tige cachee");
                    tige.GetComponent<Renderer>().enabled = false;
                    NbTigesToTrash--;
                }

				currentTige = tige;
			}

			//ajout subtile
			GameObject fleur = new GameObject ("Fleur");
			fleur.transform.parent = currentTige.transform;
			fleur.transform.localPosition = new Vector3 (0, 0.5f, 0);

			Color c = GetNewColor ();

			// The three nested rings share one centre; DecalTemps continues at 5, 6 and 7 with
			// intensity 2, so the head wobbles more than the stem.
			for (int i = 0; i < 3; i++) {
				GameObject SubSub = new GameObject("Niveau");
				SubSub.transform.parent = fleur.transform;
				SubSub.transform.localPosition = Vector3.zero;

				G_GeometrieSubElement subElement = SubSub.AddComponent<G_GeometrieSubElement> ();

				subElement.intensite = 2 ;
				subElement.rootElement = geoElement;
				subElement.DecalTemps = ++decalTemps;

				fleur = SubSub;

				// TailleDesFlorraisons grows by 0.85 to 1.15 per ring, widening each ring's
				// radius. Petal size also gains (8 − NbPetales)/5, so 3 petals add 1.0 and 7 add
				// 0.2.
				TailleDesFlorraisons += Random.Range (0.85f, 1.15f);

				float TailleLocale = Random.Range (2f, TailleDesFlorraisons);

				TailleLocale += (8 - NbPetales) / 5f;

				Vector2 Offset = new Vector2 (0.25f * Random.Range (0, 4), 0.25f * Random.Range (0, 4));
				Vector2 Scale = new Vector2 (0.25f, 0.25f);

				for (int j = 0; j < NbPetales; j++) {
					GameObject petale = Instantiate (Resources.Load ("G_GeometrieGen/PetaleImage", typeof(GameObject))) as GameObject;
					petale.transform.parent = fleur.transform;

					petale.transform.localScale = new Vector3 (TailleLocale, TailleLocale, TailleLocale);

					petale.GetComponent<Renderer> ().material.color = new Color (1f, 1f, 1f, 0f);

					petale.GetComponent<Renderer> ().material.mainTexture = this.TextureDeBase;
					petale.GetComponent<Renderer> ().material.mainTextureOffset = Offset;
					petale.GetComponent<Renderer> ().material.mainTextureScale = Scale;

					if (isblack) {
						petale.GetComponent<Renderer> ().material.color = new Color (0f, 0f, 0f, 0f);
					}

					petale.transform.localRotation = Quaternion.Euler (0, 0, 0);
					// The angle 360 * j / NbPetales uses integer arithmetic, so 7 petals sit at 0,
					// 51, 102 degrees and so on, each on a circle of radius TailleDesFlorraisons
					// and turned to its angle.
					petale.transform.localPosition = new Vector3 (Mathf.Cos ((360 * j / NbPetales) * 3.1415926f / 180f), Mathf.Sin ((360 * j / NbPetales) * 3.1415926f / 180f), 0) * TailleDesFlorraisons;
					petale.transform.localRotation = Quaternion.Euler (0, 0, (360 * j / NbPetales));
				}

			}

			FleurComplete.transform.localScale = new Vector3(FleursScale, FleursScale, FleursScale);
			isblack = !isblack;

        }


		/// <summary>
		/// The returned channels are a random permutation of 0, 1 and one random value, for example
		/// (1, 0.4, 0), with alpha 1. RoundToInt over ranges padded by 0.49 picks each index with
		/// roughly equal chance.
		/// </summary>
		Color GetNewColor()
		{

			float[] colors = {0, 1, Random.Range(0f, 1f)};

			List<float> colorsList = new List<float>();
			colorsList.Add(0);
			colorsList.Add(1);
			colorsList.Add(Random.Range(0f, 1f));

			float TotalColor = Random.Range(1f, 2f);

			float r = Random.Range(0f, 1f);
			TotalColor -= r;
			float g = TotalColor - Random.Range(0f, 1f);
			TotalColor -= g;
			float b = TotalColor;
			int genRandom = Mathf.RoundToInt(Random.Range(-0.49f, 2.49f));
			r = colorsList[genRandom];
			colorsList.RemoveAt(genRandom);

			genRandom = Mathf.RoundToInt(Random.Range(-0.49f, 1.49f));
			g = colorsList[genRandom];
			colorsList.RemoveAt(genRandom);

			b = colorsList[0];

			float a = Random.Range(0.8f, 0.9f);
			a = 1;
			return new Color (r, g, b, a);
		}

	}

	/// <summary>
	/// Rotates one stem segment or ring about Z using the root's phase minus DecalTemps ×
	/// ratioTemps. With the default 0.05, DecalTemps 3 trails by 0.15 radians, so the sway travels
	/// up the flower. Nothing happens until rootElement is set.
	/// </summary>
	public class G_GeometrieSubElement : MonoBehaviour {
		public G_GeometrieElement rootElement; 
		public float DecalTemps = 0;
		public float WindPower = 0;
		public float temps;

		public float intensite = 1;
		public float ratioTemps = 0.05f;

		// Use this for initialization
		void Start () {

		}

		// Update is called once per frame
		void Update () {

			if (rootElement != null) {
				UpdateWind ();
				transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, WindPower*intensite));
			}
		}

		void UpdateWind()
		{
			temps = rootElement.temps - (DecalTemps*ratioTemps);
            if (temps > 6.2831853f)
            {
                temps -= 6.2831853f;
            }
            WindPower = (Mathf.Cos (temps) * Mathf.Cos (temps) * Mathf.Cos ((temps*3)) * 0.5f) + (Mathf.Sin (temps*25) * 0.02f);
			WindPower *= 10;
		}

	}

}
