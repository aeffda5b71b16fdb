using UnityEngine;

namespace Stage
{
	/// <summary>
	/// Request body; up to eighteen units, each with five card and costume slots.
	/// </summary>
	public class MemberUnitEditTaskParam : BaseParam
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
