/*
 * Request body carrying the unit id and its new name.
 */
using UnityEngine;

namespace Stage
{
	public class MemberUnitRenameTaskParam : BaseParam
	{
		public int unit_id;
		public string unit_name;
	}
}
