/*
 * Lets a touch drag one horizontal slice along its local x axis, wrapping it inside -10..10, and
 * eases it toward the nearest slot when no drag is active. currentPosition is the rounded x once
 * the slice sits within 0.01 of a slot, and -1 otherwise. The Mairie manager counts the slices
 * reporting 0 and sets puzzleIsLocked to freeze all of them.
 */
using UnityEngine;

public class SQ_MairieTrancheScript : MonoBehaviour {
	/// <summary>
	/// Snap targets two units apart, from -9.99 up to 10.
	/// </summary>
	float[] standardPositions = new float[]{-9.99f, -8f, -6f, -4f, -2f, 0f, 2f, 4f, 6f, 8f, 10f};
	public SQ_Mairie_MANAGER MairieManager;

	public bool beeingMoved;
	public int movingTouchFingerID;
	public bool locked;
	/// <summary>
	/// -1 means between slots or being dragged; otherwise it is the rounded x of the slot the slice
	/// rests on.
	/// </summary>
	int _currentPosition = -1;
    public int currentPosition {
        get { return _currentPosition; }
    }

	public Vector3 previousTouchPosition = new Vector3();

	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// Places the slice at x = pos without marking it in place; the snap in Update sets
	/// currentPosition later.
	/// </summary>
	public void SetToPosition(int pos)
	{	transform.localPosition = new Vector3(pos, transform.localPosition.y, transform.localPosition.z);
		_currentPosition = -1;
	}
	/// <summary>
	/// Puts the slice at 0 and marks it in place at once, so the manager can count it before any
	/// Update runs.
	/// </summary>
	public void SetToRightPosition()
	{	transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
		_currentPosition = 0;
	}

    void Update() {
        if (MairieManager.puzzleIsLocked)
        {
            return;
        }

        // Locked slices skip touch handling but still run the snap below.
        if (!locked)
        {
            if (beeingMoved)
            {
                for (int i = 0; i < Input.touches.Length; ++i)
                {
                    var t = Input.touches[i];
                    if (t.fingerId == movingTouchFingerID)
                    {
                        Ray ray = Camera.main.ScreenPointToRay(t.position);
                        RaycastHit hitInfo;
                        if (Physics.Raycast(ray, out hitInfo))
                        {
                            // Local-space movement of the hit point since the last frame; only x
                            // is used, scaled by 40.
                            Vector3 newPos = transform.InverseTransformPoint(hitInfo.point) - previousTouchPosition;
                            transform.localPosition += new Vector3(newPos.x, 0f, 0f) * 40f;

                            // Wraps x into -10..10: a drag that reaches 11 lands at -9.
                            while (transform.localPosition.x > 10f)
                                transform.localPosition -= new Vector3(20, 0, 0);

                            while (transform.localPosition.x < -10f)
                                transform.localPosition += new Vector3(20, 0, 0);

                            // Measured after the move, so the next delta is relative to the
                            // slice's new pose.
                            previousTouchPosition = transform.InverseTransformPoint(hitInfo.point);
                        }

                        // Releasing the tracked finger ends the drag, and snapping starts on the
                        // next frame.
                        if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                        {
                            beeingMoved = false;
                        }
                    }
                }
            }
            else
            {
                foreach (Touch t in Input.touches)
                {
                    // Only a touch that begins on this slice's collider starts a drag; its finger
                    // id is tracked until it ends.
                    if (t.phase == TouchPhase.Began)
                    {
                        Ray ray = Camera.main.ScreenPointToRay(t.position);
                        RaycastHit hitInfo;
                        if (Physics.Raycast(ray, out hitInfo))
                        {
                            Debug.Log("RAYCAST HIT = " + hitInfo.point.x + " / " + hitInfo.point.y + " / " + hitInfo.point.z);

                            if (hitInfo.collider.gameObject == gameObject)
                            {
                                beeingMoved = true;
                                movingTouchFingerID = t.fingerId;
                                _currentPosition = -1;
                                previousTouchPosition = transform.InverseTransformPoint(hitInfo.point);
                                // Returning here skips the snap on the frame the drag starts.
                                return;
                            }
                        }
                    }
                }
            }
        }

        MairieManager.SQ_MANAGER.showDEBUG("TEST !!!!!" + Random.Range(1,100));
        if (!beeingMoved)
		{
			// diff keeps its sign so the step below moves toward the nearest slot; on a tie the
			// lower slot wins, so x = 3 targets 2.
			int 	index = 0;
			float	diff = 20f;
			float	temp = 0f;
			for (int i = 0; i < standardPositions.Length; i++)
			{
				temp = standardPositions[i] - transform.localPosition.x;
				if (Mathf.Abs(temp) < Mathf.Abs(diff))
				{
					diff = temp;
					index = i;
				}
			}

			// Within 0.01 the slice counts as resting, and its rounded x becomes its position, so
			// 0 means this slice is solved.
			if (Mathf.Abs(diff) < 0.01f){
                _currentPosition = Mathf.RoundToInt(transform.localPosition.x);
            }
            else {
                _currentPosition = -1;
            }

			// Moves a tenth of the remaining gap each frame: from x = 3 toward 2, diff is -1 and x
			// becomes 2.9.
			transform.localPosition += new Vector3(diff/10f, 0f, 0f);
		}
	}
}
