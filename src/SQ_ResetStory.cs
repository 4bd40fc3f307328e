using UnityEngine;

/// <summary>
/// Clears all release flags every frame while enabled, so none of them stays set past a frame.
/// </summary>
public class SQ_ResetStory : MonoBehaviour
{
	public SQ_Global_Manager SQ_Manager;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		SQ_Manager.butterflyReleased = false;
		SQ_Manager.sunReleased = false;
		SQ_Manager.flowerReleased = false;	
	}
}
