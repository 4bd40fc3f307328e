/*
 * Each frame, measures where LookingCamera sits relative to this object and how it is turned. It
 * reports horizontal and vertical viewing angles in degrees, plus the camera's relative tilt about
 * each axis in the range −180 to 180.
 */
using UnityEngine;

public class GetCameraTargetAngleScript : MonoBehaviour
{
    public Vector3 CameraRelativePosition = new Vector3(0, 0, 0);
    public GameObject LookingCamera;

    public double HorizontalAngle;
    public double VerticalAngle;

    public float CameraTiltX;
    public float CameraTiltY;
    public float CameraTiltZ;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (LookingCamera != null)
        {

            CameraRelativePosition = this.transform.InverseTransformPoint(LookingCamera.transform.position);
            // Negating z makes a camera straight in front, on this object's negative Z side, read
            // 0 degrees; a camera at local (1, 0, −1) gives 45 degrees horizontally.
            HorizontalAngle = Mathf.Atan2(CameraRelativePosition.x, -CameraRelativePosition.z);
            VerticalAngle = Mathf.Atan2(CameraRelativePosition.y, -CameraRelativePosition.z);

            HorizontalAngle = HorizontalAngle / System.Math.PI * 180;
            VerticalAngle = VerticalAngle / System.Math.PI * 180;

            Quaternion cameraRelativeRotation = Quaternion.Inverse(this.transform.rotation) * LookingCamera.transform.rotation;


            // eulerAngles runs from 0 to 360, so values above 180 are shifted down, turning 350
            // into −10.
            if (cameraRelativeRotation.eulerAngles.x > 180)
            {
                CameraTiltX = cameraRelativeRotation.eulerAngles.x - 360;
            }
            else
            {
                CameraTiltX = cameraRelativeRotation.eulerAngles.x;
            }

            if (cameraRelativeRotation.eulerAngles.y > 180)
            {
                CameraTiltY = cameraRelativeRotation.eulerAngles.y - 360;
            }
            else
            {
                CameraTiltY = cameraRelativeRotation.eulerAngles.y;
            }

            if (cameraRelativeRotation.eulerAngles.z > 180)
            {
                CameraTiltZ = cameraRelativeRotation.eulerAngles.z - 360;
            }
            else
            {
                CameraTiltZ = cameraRelativeRotation.eulerAngles.z;
            }
        }
    }
}
