// Stand-in for the headset's VR SDK (HVRCORE): a head with two eye cameras and the sensor resets; no
// headset, tracking or renderer behind it.
using UnityEngine;

namespace HVRCORE
{
    public static class HVRDefCore
    {
        public static string m_UILayerName = "UI";
    }

    public class HVRLayoutCore : MonoBehaviour
    {
        public static Transform m_CamCtrObj;
        public static Transform m_LeftCamObj;
        public static Transform m_RightCamObj;

        protected void Awake()
        {
            m_CamCtrObj = new GameObject("Head").transform;
            m_CamCtrObj.parent = transform;
            m_LeftCamObj = AddEye("LeftEye");
            m_RightCamObj = AddEye("RightEye");
        }

        private Transform AddEye(string eyeName)
        {
            GameObject eye = new GameObject(eyeName);
            eye.AddComponent<Camera>();
            eye.transform.parent = m_CamCtrObj;
            return eye.transform;
        }
    }

    public class HVRRenderMgrCore : MonoBehaviour
    {
    }

    public static class HVRPluginCore
    {
        public static void HVR_ResetSensorOrientation()
        {
            HVRLayoutCore.m_CamCtrObj.rotation = Quaternion.identity;
        }

        // Faces +z again and keeps the pitch.
        public static void HVR_ResetSensorYaw()
        {
            Vector3 forward = HVRLayoutCore.m_CamCtrObj.forward;
            HVRLayoutCore.m_CamCtrObj.forward = new Vector3(0f, forward.y, new Vector3(forward.x, 0f, forward.z).magnitude);
        }
    }
}
