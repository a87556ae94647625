using UnityEngine;
using UnityEngine.EventSystems;
using HVRCORE;

public class Crosshair3D : MonoBehaviour
{
    // Define the Mode of the Reticule
    public enum CrosshairMode
    {
        Dynamic,
        DynamicObjects,
        FixedDepth
    }


    // --- Settings ---

    // Set the mode of the reticle
    public CrosshairMode mode = CrosshairMode.Dynamic;

    // DynamicObjects: Select Layer for Reticle to stick to
    public int objectLayer = 8;

    // Dynamic & DynamicObjects: How far to stay from the hit object
    public float offsetFromObjects = 0.1f;

    // FixedDepth: How far to stay from the camera
    public float fixedDepth = 3.0f;

    // Cache of the current Transform
    private Transform thisTransform;

    // Cache of the current reticle material
    private Material crosshairMaterial;


    /// <summary>
    /// Reading material creates a per-instance copy, which is why OnDestroy destroys it.
    /// </summary>
    void Awake()
    {
        // Cache the transfrom for quick access
        thisTransform = this.transform;

        // Cache the Crosshair's material for quick access
        crosshairMaterial = this.GetComponent<Renderer>().material;
    }

    void OnDestroy()
    {
        // Destroy the runtime material
        if (crosshairMaterial != null)
        {
            Destroy(crosshairMaterial);
        }
    }


    /// <summary>
    /// Runs in LateUpdate so the reticle uses the camera pose after this frame's head tracking has
    /// moved it.
    /// </summary>
    void LateUpdate()
    {
        // Get the Camera position & Forward vector.
        Vector3 position = HVRLayoutCore.m_CamCtrObj.position;
        Vector3 forward = HVRLayoutCore.m_CamCtrObj.forward;

        Ray ray;
        RaycastHit hit;

        // Show the reticle by default
        this.GetComponent<Renderer>().enabled = true;

        switch (mode)
        {
            // Dynamic Mode
            // Reticle is shown on the surface of the objects the user is looking at
            case CrosshairMode.Dynamic:
                // With no hit, the reticle keeps its last position instead of resetting to a
                // default depth.
                ray = new Ray(position, forward);
                if (Physics.Raycast(ray, out hit))
                {
                    // Pulling back by offsetFromObjects along the gaze keeps the reticle in front
                    // of the surface; at 0.1 a hit at distance 2 places it at 1.9.
                    thisTransform.position = hit.point + (-forward * offsetFromObjects);
                    // Facing -forward turns the reticle's face toward the viewer.
                    thisTransform.forward = -forward;
                }
                break;

            // DynamicObjects Mode
            // Reticle is shown on the surface of the objects the user is looking at, but only if a given objects layer is hit by the ray.
            case CrosshairMode.DynamicObjects:

                ray = new Ray(position, forward);
                // A miss leaves the reticle shown at its previous position; only a hit on another
                // layer hides it.
                if (Physics.Raycast(ray, out hit))
                {
                    // check: Hit the specific object layer?
                    if (hit.transform.gameObject.layer != objectLayer)
                    {
                        // if not: hide the reticle
                        this.GetComponent<Renderer>().enabled = false;
                    }
                    else
                    {
                        thisTransform.position = hit.point + (-forward * offsetFromObjects);
                        thisTransform.forward = -forward;
                    }
                }
                break;

            // FixedDepth Mode
            // Reticle stays in a fixed depth in front of the player.
            case CrosshairMode.FixedDepth:
                // At fixedDepth 3 the reticle sits 3 units ahead along the gaze and ignores scene
                // geometry.
                thisTransform.position = position + (forward * fixedDepth);
                thisTransform.forward = -forward;
                break;
        }
    }
}
