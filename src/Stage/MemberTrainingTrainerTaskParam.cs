/*
 * Request body: base card serial and up to 20 used items with their counts.
 */
using UnityEngine;

namespace Stage
{
	public class MemberTrainingTrainerTaskParam : BaseParam
	{
		public int base_serial_id;
		public ItemList[] item_list = new ItemList[20];
		
		public class ItemList
		{
			public int id;
			public int number;
			public int own_num;
		};
	}
}
