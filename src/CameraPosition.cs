/*
 * Copies the pose of the HVR camera controller onto this object every frame. When isCamera is
 * true, it takes the position and the forward direction. When false, it takes the full rotation
 * and sets the position 0.1 further along world z. For example, a camera at (1, 2, 3) puts the
 * object at (1, 2, 3.1).
 */
using UnityEngine;
using UnityEngine.EventSystems;

using HVRCORE;

/* Follows the position and rotation of the main camera */
public class CameraPosition : MonoBehaviour
{
    private Transform thisTransform;
    private Vector3 coveringImagePosition = new Vector3(0f, 0f, 0f);
    [SerializeField]
    private bool isCamera = true;

	void Awake ()
    {
        Debug.Log("CameraPosition Awake");
        thisTransform = this.transform;
	}

	void Update ()
    {
        if (!isCamera)
        {
            Vector3 tempCoveringImagePosition = HVRLayoutCore.m_CamCtrObj.position;
            thisTransform.rotation = HVRLayoutCore.m_CamCtrObj.rotation;
            coveringImagePosition.x = tempCoveringImagePosition.x;
            coveringImagePosition.y = tempCoveringImagePosition.y;
            // The offset is along the world z axis, not along the camera's facing, so it stays
            // +0.1 in z whichever way the camera turns.
            coveringImagePosition.z = tempCoveringImagePosition.z + 0.1f;
            thisTransform.position = coveringImagePosition;
        }
        else
        {
            thisTransform.position = HVRLayoutCore.m_CamCtrObj.position;
            // Setting forward builds the rotation with world up, so camera roll is not copied,
            // unlike the rotation copy in the other branch.
            thisTransform.forward = HVRLayoutCore.m_CamCtrObj.forward;
        }
	}
}
