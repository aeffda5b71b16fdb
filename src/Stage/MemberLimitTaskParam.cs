/*
 * Request body: base card serial and up to 20 material serials.
 */
using UnityEngine;

namespace Stage
{
	public class MemberLimitTaskParam : BaseParam
	{
		public int base_serial_id;
		public int[] material_serial_ids = new int[20];
	}
}
