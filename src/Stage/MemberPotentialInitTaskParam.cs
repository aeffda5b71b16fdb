/*
 * Request body carrying the id of the idol to reset.
 */
using UnityEngine;

namespace Stage
{
	public class MemberPotentialInitTaskParam : BaseParam
	{
		public int chara_id;
	}
}
