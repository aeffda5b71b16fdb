/*
 * Request body: base serial, skill flag and up to 20 material serials.
 */
using UnityEngine;

namespace Stage
{
	public class MemberTrainingTaskParam : BaseParam
	{
		public int base_serial_id;
		public int idol_skill_flag;
		public int[] material_serial_ids = new int[20];
	}
}
