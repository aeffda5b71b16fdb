/*
 * Request body: five slot serials and five matching change flags.
 */
using UnityEngine;

namespace Stage
{
	public class MemberFavoriteEditTaskParam : BaseParam
	{
		public int[] serial_ids = new int[5];
		public int[] change_flags = new int[5];
	}
}
