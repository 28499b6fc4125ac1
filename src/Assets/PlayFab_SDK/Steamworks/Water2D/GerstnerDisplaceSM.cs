using UnityEngine;


#if UNITY_5_4_OR_NEWER
using UnityEngine.SceneManagement;
#endif

namespace Nordarex.SKYMASTER
{
	[ExecuteInEditMode]
	[RequireComponent (typeof(WaterBaseSM))]
	public class GerstnerDisplaceSM : Displace
	{
	}
}
