/*
 * Each frame, places this mesh five units in front of the assigned camera with the camera's
 * rotation, and lets callers set its material alpha.
 */
using UnityEngine;

public class SQ_CameraScreen : MonoBehaviour {	
	public Transform camera;

	private Material mat;
	
	void Start () {
		mat = GetComponent<MeshRenderer>().material;

	}
	
	
	void Update () {
		if (camera != null)
		{
			transform.position = camera.position;
			transform.rotation = camera.rotation;
			transform.Translate (0, 0, 5, Space.Self);
		}
	}

	public void SetAlpha(float alpha)
	{
		mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, alpha);
	}
}
