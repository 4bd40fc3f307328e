/*
 * Holds three story flags that scene managers set, reports how many are set as a fraction, and
 * forwards named sound events to audioManager calls.
 */
using UnityEngine;
using EasyAR;

public class SQ_Global_Manager : MonoBehaviour
{
	public bool		butterflyReleased;
	public bool		flowerReleased;
	public bool		sunReleased;

	/// <summary>
	/// Each PlaySound method calls this directly, so it has to be assigned in the scene.
	/// </summary>
	public audioManager audioMan;

	[Header("DEBUG")]
	public UnityEngine.UI.Text debugText;

	/// <summary>
	/// Counts the set flags and divides by three: one flag gives about 0.333 and all three give 1.
	/// </summary>
	public float	globalReleasedLevel
	{
		get { int n = 0; n += butterflyReleased? 1 : 0; n += flowerReleased? 1 : 0; n += sunReleased? 1 : 0; return n/3f; }
	}


	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    public void showDEBUG(string txt)
    {
    }
    public void PlaySoundTEST()
    {
        audioMan.PlaySoundQuad();
    }

    public void	PlaySound_SQ_ButterflyReleased()
	{
		audioMan.PlaySoundButterfly();
    }

    public void	PlaySound_SQ_FlowersReleased()
	{
		audioMan.PlaySoundButterfly();
    }

    public void	PlaySound_SQ_SunReleased()
	{
		audioMan.PlaySoundButterfly();
    }

    public void	PlaySound_SQ_LabyrintheBallTouched()
	{
		audioMan.PlaySoundQuad();
    }

    public void	PlaySound_SQ_LabyrintheBallLaunched()
	{
		audioMan.PlaySoundQuad();
    }

    public void	PlaySound_SQ_MairieSingleSliceInPlace()
	{
		audioMan.PlaySoundQuad();
    }

    public void PlaySound_SQ_BuffetQuadTouched()
	{
		audioMan.PlaySoundQuad();
    }
}
