using UnityEngine;

/// <summary>
/// Flower that faces the camera and hides for two seconds after the player flies through it.
/// </summary>
[RequireComponent(typeof(SQ_HideObject))]
public class SQ_Voyage_Flower : MonoBehaviour {

    public SQ_HideObject hideScript;

    public Transform camera;

    public SQ_VoyagePlayerScript voyage_player;

    MeshRenderer _renderer;

    bool _hide = false;
    float _showTime;

    // Use this for initialization
    void Start () {
        hideScript = GetComponent<SQ_HideObject>();
        _renderer = GetComponent<MeshRenderer>();
    }
	
	// Update is called once per frame
	void Update () {
        transform.LookAt(camera, transform.parent.up); // (space de la caméra, vecteur vers le haut par rapport à ce qu'on utilise comme origine. ICI Y)
        // Drops the X and Z tilt that LookAt produced so the flower only turns around its parent's
        // up axis.
        transform.localRotation = Quaternion.Euler(0f, transform.localRotation.eulerAngles.y, 0f);

        if (_hide) {
            // The renderer is forced off every frame while hidden, in case something else turned
            // it back on.
            if (_renderer.enabled) _renderer.enabled = false;
            if (Time.time > _showTime) {
                _renderer.enabled = true;
                _hide = false;
            }
        }
    }
    

    void OnTriggerEnter(Collider col){
        // Only the player object triggers the hide; other colliders are ignored.
        if (col.gameObject == voyage_player.gameObject) {
            voyage_player.CollideWithFlower(this);
            _hide = true;
            _showTime = Time.time + 2f;
        }
    
    }
}
