/*
 * Builds a lookup from the rows of a string table, turning each row into a stamina cost and an
 * event item count held as ObscuredInt values, keyed by the stamina cost. The constructor does all
 * the work once, and the table is read afterwards through the dictionary property.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterAtaponItemNumRate
	{
		private Dictionary<int, AtaponItemNumRate> _dictionary = new Dictionary<int, AtaponItemNumRate>();
		
		public class AtaponItemNumRate
		{
			private ObscuredInt _costStamina;
			private ObscuredInt _eventItemNum;
			
			public AtaponItemNumRate(string[] record)
			{
				_costStamina = int.Parse(record[(int)MasterAtaponItemNumRateColumns.costStamina]);
				_eventItemNum = int.Parse(record[(int)MasterAtaponItemNumRateColumns.eventItemNum]);
			}
			
			public ObscuredInt costStamina
			{
				get { return _costStamina; }
			}
			
			public ObscuredInt eventItemNum
			{
				get { return _eventItemNum; }
			}
		}
		
		public MasterAtaponItemNumRate(ArrayList list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				var record = (ArrayList)list[i];
				// Every cell must be a string or this cast throws, and a cell that is not an
				// integer makes int.Parse throw.
				var rec = (string[])record.ToArray(typeof(string));
				
				int key = int.Parse(rec[(int)MasterAtaponItemNumRateColumns.costStamina]);
				
				AtaponItemNumRate obj = new AtaponItemNumRate(rec);
				
				_dictionary.Add(key, obj);
			}
		}
		
		private enum MasterAtaponItemNumRateColumns
		{
			costStamina = 0,
			eventItemNum = 1,
		}
		
		public Dictionary<int, AtaponItemNumRate> dictionary{
			get{
				return _dictionary;
			}
		}
	}
}
