/*
 * Request body holding up to 20 card serials to toggle protection.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberProtectCardTaskParam : BaseParam
	{
		public int[] serial_ids = new int[20];
	}
}
