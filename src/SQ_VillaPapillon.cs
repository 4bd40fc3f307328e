/*
 * Moves a butterfly sprite along a wandering heading and plays a sprite-sheet animation by
 * shifting the material's texture offset each frame. Stress() raises speed and animation rate, may
 * pick a new heading and starts a colour flicker; Update then eases speed and rate back toward
 * their base values. When LifeTime runs out it enables a fade-out component and removes itself
 * from its generator.
 */
using System.Collections.Generic;
using UnityEngine;

public class SQ_VillaPapillon : MonoBehaviour {

    public Vector3 Direction = Vector3.zero;
    public SQ_VillaDIsle Generator;

    public int UV_AnimationTile_Columns_Nb = 4;
    public int UV_AnimationTile_Lines_Nb = 4;
    public float FramesPerSecond = 10;
    private float FrameDuration = 0.1f;
    private float _CurrentFramesPerSecond;

    public bool RandomizeFirstFrame = true;


    public int CurrentFrame = 0;
    private float passedTimeInCurrentFrame = 0.0f;

    public float LifeTime = 8f;

    public float Speed = 10;
    private float _CurrentSpeed;

    private bool isStressed = false;

    // Use this for initialization
    void Start () {
        Direction = Vector3.Normalize(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
        _CurrentSpeed = Speed;
        _CurrentFramesPerSecond = FramesPerSecond;
        if (RandomizeFirstFrame) {
            // Pre-filling the frame timer makes the first UpdateTexture skip ahead, e.g. 1.3 s at
            // 10 fps advances 13 frames, wrapped modulo 16, so butterflies spawned together are
            // out of phase.
            passedTimeInCurrentFrame = Random.Range(0f, 2f);
        }
    }
	
	// Update is called once per frame
	void Update () {
        LifeTime -= Time.deltaTime;
        // After expiry this block repeats every frame, and the flicker below stops because
        // LifeTime is no longer positive.
        if (LifeTime< 0f) {
            isStressed = false;
            GetComponent<G_FlowerFadeOut>().enabled = true;
            if (this.Generator != null) {
                this.Generator.Papillons.Remove(this);
            }
        }

        UpdatePosition();

        UpdateTexture();

        if (LifeTime > 0 && isStressed && Random.value > 0.2f) {
            GetComponent<Renderer>().material.color = new Color32((byte)Random.Range(0, 255), (byte)Random.Range(0, 255), (byte)Random.Range(0, 255), 255);
        }


        // Each frame closes deltaTime/2 of the gap, about 0.8% per frame at 60 fps, so a stressed
        // speed of 20 drifts back toward 10 over several seconds.
        _CurrentSpeed = Mathf.Lerp(_CurrentSpeed, Speed, Time.deltaTime / 2f);
        _CurrentFramesPerSecond = Mathf.Lerp(_CurrentFramesPerSecond, FramesPerSecond, Time.deltaTime / 2f);

    }

    public void Stress() {
        isStressed = true;
        _CurrentSpeed = Speed * 2f;
        _CurrentFramesPerSecond = FramesPerSecond * 3f;
        if (Random.value > 0.5f) {
            ChangeDirection();
        }
    }
    public void UnStress() {
        isStressed = false;
    }
    public void ChangeDirection() {
        Direction = Vector3.Normalize(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
    }



    private void UpdatePosition() {

        float forceChangeDirection = 0.25f;
        // Adds up to ±0.25 per axis to the unit heading and renormalises, giving a smooth random
        // walk rather than sudden turns.
        Direction = Vector3.Normalize(Direction + new Vector3(Random.Range(-forceChangeDirection, forceChangeDirection), Random.Range(-forceChangeDirection, forceChangeDirection), Random.Range(-forceChangeDirection, forceChangeDirection)));
        transform.position += Direction * Time.deltaTime * _CurrentSpeed;

        float value = Random.value;
        
    }

    private void UpdateTexture() {
        FrameDuration = 1f / _CurrentFramesPerSecond; 

        passedTimeInCurrentFrame += Time.deltaTime;
        if (passedTimeInCurrentFrame > FrameDuration) {
            // Several frames can pass at once: at 30 fps and 0.1 s elapsed, 3 frames are advanced
            // and the remainder kept.
            int nextFramesNb = (int)(passedTimeInCurrentFrame / FrameDuration);
            CurrentFrame += nextFramesNb;
            CurrentFrame = CurrentFrame % (UV_AnimationTile_Columns_Nb * UV_AnimationTile_Lines_Nb);
            passedTimeInCurrentFrame = passedTimeInCurrentFrame % FrameDuration;
        }
        
        // Frame Calculus
        float index = CurrentFrame;
        Vector2 size = new Vector2(1.0f / UV_AnimationTile_Columns_Nb, 1.0f / UV_AnimationTile_Lines_Nb);
        int uIndex = (int)(index % UV_AnimationTile_Columns_Nb);
        int vIndex = (int)(index / UV_AnimationTile_Columns_Nb);

        // V runs from the bottom of the texture, so row 0 is the top strip; frame 5 on a 4x4 sheet
        // gives column 1, row 1 and offset (0.25, 0.5).
        Vector2 offset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);

        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
        GetComponent<Renderer>().material.SetTextureScale("_MainTex", size);
    }
}
