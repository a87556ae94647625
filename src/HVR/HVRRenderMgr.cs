/*
 * Subclasses HVRRenderMgrCore from HVRCORE without adding any members, so all behavior comes from
 * the base class.
 */
using HVRCORE;
namespace HVR
{
    public class HVRRenderMgr : HVRRenderMgrCore
	{
	}
}
