/*
 * Request body: main unit id and unit entries, each with five serials and five costumes.
 */
using UnityEngine;

namespace Stage
{
	public class MemberUnitLiveEditTaskParam : BaseParam
	{
		public int main_unit_id;
		public UnitInfo[] unit_info_list = new UnitInfo[18];
		
		public class UnitInfo
		{
			public int unit_id;
			public int[] serial_ids = new int[5];
			public int[] dress_types = new int[5];
		}
	}
}
