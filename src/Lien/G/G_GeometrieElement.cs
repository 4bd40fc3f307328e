/*
 * Sways one flower's root by rotating it about Z along a periodic wind curve driven by its own
 * phase, temps. Blowing into the microphone speeds that phase up; the microphone is read from the
 * object named MICROPHONE. Child G_GeometrieSubElement objects read temps so they follow with a
 * lag.
 */
using UnityEngine;

namespace Lien.G
{
	public class G_GeometrieElement : MonoBehaviour {
        public float temps;
        H_MicrophoneInput _microphone;

		public float WindPower = 0;
		public float WindEvol = 0;
		public bool changeOrientation = false;
		public float WindOrientation = 1;

		public G_GeometrieGenerator GeoGen;

		public float intensite = 1;

		private float speed = 0.15f;
        private float currentSpeed = 0.15f;
        private float previousSpeed = 0.15f;
        private float BlowSpeed = 1f;

        // Use this for initialization
        void Start () {
            _microphone = GameObject.Find("MICROPHONE").GetComponent<H_MicrophoneInput>();


        }
	
		// Update is called once per frame
		void Update () {
			UpdateWind();

            	// Blowing adds 20 per second and decay removes 3, and the result is clamped
            	// between speed (0.15) and 4, so the sway speeds up quickly and eases back once
            	// blowing stops.
            	if (_microphone.UserBlowOnScreenDetected()) {
					currentSpeed += 20*Time.deltaTime;
                }

            currentSpeed -= 3 * Time.deltaTime;
            if (currentSpeed < speed)
            {
                currentSpeed = speed;
            }

            if(currentSpeed >4)
            {
                currentSpeed = 4;
            }

            temps += Time.deltaTime * currentSpeed;
            // Keeping temps within one period of 2π stops the phase from growing without bound.
            if(temps > 6.2831853f)
            {
                temps -= 6.2831853f;
            }

			if (GeoGen != null) {
				transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, WindPower*intensite));
			}
            previousSpeed = currentSpeed;

		}

		void UpdateWind()
		{
			float verif = Random.Range (0f, 1f);
			//cos(x)^{2}\cos(x)^{2}\cos(3x)*0.5+sin(25x)*0.02
			//http://www.wolframalpha.com/input/?i=+cos%28x%29%5E%7B2%7D%5Ccos%28x%29%5E%7B2%7D%5Ccos%283x%29*0.5%2Bsin%2825x%29*0.02+
			WindPower = (Mathf.Cos (temps) * Mathf.Cos (temps) * Mathf.Cos ((temps*3)) * 0.5f) + (Mathf.Sin (temps*25) * 0.02f);
			WindPower *= 10;
		}

	}
}
