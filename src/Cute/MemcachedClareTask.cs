/*
 * Network task that only selects the memory-cache-clear API type.
 */
using UnityEngine;
using Stage;

namespace Cute
{
	public class MemcachedClareTask : NetworkTask
	{
		/// <summary>コンストラクタ</summary>
		public MemcachedClareTask () : 
			base ()
		{
			type = ApiType.Type.MemoryCacheClear;
		}
	}
}
