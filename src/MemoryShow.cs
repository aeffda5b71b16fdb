/*
 * Static wrappers around native functions imported from the "MemoryInfo" library, each turning the
 * raw uint reading into megabytes through ToMByte, except IsLowMemory, which passes its bool
 * through. IsOutOfMemory combines four raw readings in bytes rather than in megabytes. The class
 * derives from MonoBehaviour but keeps no state, and every member is static, so callers use it
 * without an instance.
 */
using System.Runtime.InteropServices;

using UnityEngine;


public class MemoryShow : MonoBehaviour {

	#region Java

	[DllImport("MemoryInfo")]	
	static private extern uint 	Java_org_example_ScriptBridge_MemoryInfo_GetAvailMem();
	
	[DllImport("MemoryInfo")]	
	static private extern uint 	Java_org_example_ScriptBridge_MemoryInfo_GetAvailThreshold();

	[DllImport("MemoryInfo")]	
	static private extern bool	Java_org_example_ScriptBridge_MemoryInfo_IsLowMemory();

	[DllImport("MemoryInfo")]	
	static private extern uint	Java_org_example_ScriptBridge_MemoryInfo_GetRuntimeTotal();

	[DllImport("MemoryInfo")]	
	static private extern uint	Java_org_example_ScriptBridge_MemoryInfo_GetRuntimeFree();

	[DllImport("MemoryInfo")]	
	static private extern uint	Java_org_example_ScriptBridge_MemoryInfo_GetRuntimeMax();

	[DllImport("MemoryInfo")]	
	static private extern uint	Java_org_example_ScriptBridge_MemoryInfo_ReadAvailMem();

	[DllImport("MemoryInfo")]	
	static private extern uint	Java_org_example_ScriptBridge_MemoryInfo_ReadTotalMem();
	
	[DllImport("MemoryInfo")]	
	static private extern uint	Java_org_example_ScriptBridge_MemoryInfo_GetNativeHeapAllocSize();
	
	[DllImport("MemoryInfo")]	
	static private extern uint	Java_org_example_ScriptBridge_MemoryInfo_GetNativeHeapFreeSize();
	
	[DllImport("MemoryInfo")]	
	static private extern uint	Java_org_example_ScriptBridge_MemoryInfo_GetNativeHeapSize();

	
	/// <summary>
	/// Float division by 1,048,576 keeps the fraction, so a reading of 3,670,016 gives 3.5 rather
	/// than 3.
	/// </summary>
	static float ToMByte( uint mem)	{		return ((float)mem) / (float)(1024*1024);	}
	
	static public float GetHeapAvailMB() 		{ return 	ToMByte(Java_org_example_ScriptBridge_MemoryInfo_GetAvailMem());			}
	static public float GetHeapThresholdMB() 	{ return 	ToMByte(Java_org_example_ScriptBridge_MemoryInfo_GetAvailThreshold());		}
	/// <summary>
	/// The only wrapper without a unit conversion.
	/// </summary>
	static public bool IsLowMemory() 			{ return 	Java_org_example_ScriptBridge_MemoryInfo_IsLowMemory();						}
	static public float GetRuntimeTotalMB() 	{ return 	ToMByte(Java_org_example_ScriptBridge_MemoryInfo_GetRuntimeTotal());		}
	static public float GetRuntimeFreeMB() 		{ return 	ToMByte(Java_org_example_ScriptBridge_MemoryInfo_GetRuntimeFree());			}
	static public float GetRuntimeMaxMem() 		{ return 	ToMByte(Java_org_example_ScriptBridge_MemoryInfo_GetRuntimeMax());			}
	static public float GetPhysicsAvailMB() 	{ return 	ToMByte(Java_org_example_ScriptBridge_MemoryInfo_ReadAvailMem());			}
	static public float GetPhysicsTotalMB() 	{ return 	ToMByte(Java_org_example_ScriptBridge_MemoryInfo_ReadTotalMem());			}
	static public float GetNativeHeapAllocMB() 	{ return 	ToMByte(Java_org_example_ScriptBridge_MemoryInfo_GetNativeHeapAllocSize());	}
	static public float GetNativeHeapFreeMB() 	{ return 	ToMByte(Java_org_example_ScriptBridge_MemoryInfo_GetNativeHeapFreeSize());	}
	static public float GetNativeHeapSizeMB() 	{ return 	ToMByte(Java_org_example_ScriptBridge_MemoryInfo_GetNativeHeapSize());		}
	
	/// <summary>
	/// Returns true only when the native heap allocation plus the runtime's used part (total minus
	/// free) is greater than the runtime maximum. For example, total 100, free 30 and native 50
	/// give 120, which is over a maximum of 110; a sum equal to the maximum returns false.
	/// </summary>
	static public bool IsOutOfMemory()
	{
		bool ret = false;
		
		// The four readings come from four separate native calls made one after another, not from
		// one snapshot.
		uint heapTotal     = 	Java_org_example_ScriptBridge_MemoryInfo_GetRuntimeTotal();
		uint heapFree      = 	Java_org_example_ScriptBridge_MemoryInfo_GetRuntimeFree();
		uint heapMax       = 	Java_org_example_ScriptBridge_MemoryInfo_GetRuntimeMax();
		uint nativeHeap    = 	Java_org_example_ScriptBridge_MemoryInfo_GetNativeHeapAllocSize();
		
		uint heapAllocd    = nativeHeap + (heapTotal - heapFree);
		
		if( heapAllocd > heapMax ) 
			ret = true;

		return ret;
	}

	#endregion
	
}
