/*
 * Request body for a potential raise: idol id, four increases and the items used with their
 * counts.
 */
using UnityEngine;

namespace Stage
{
	public class MemberPotentialUpTaskParam : BaseParam
	{
		public int chara_id;
		public int add_param_1;
		public int add_param_2;
		public int add_param_3;
		public int add_param_4;
		public MemberPotentialUseItemInfo[] item_list;
	}
	
	public class MemberPotentialUseItemInfo
	{
		public int id;
		public int number;
		public int own_num;
		
		public MemberPotentialUseItemInfo(int i, int n, int o)
		{
			id = i;
			number = n;
			own_num = o;
		}
	}
}
