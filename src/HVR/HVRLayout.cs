/*
 * Subclasses HVRCORE.HVRLayoutCore without adding any members, so all behavior comes from the base
 * class.
 */
using UnityEngine;
namespace HVR
{
    public class HVRLayout : HVRCORE.HVRLayoutCore
	{
	}
}
