/*
 * Sends a new name for one card storage; Parse only checks the base result and updates no local
 * storage name.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberCardStorageSettingParam : BaseParam
	{
		public int serial_id;
		public string name;
	}
	
	
	public class MemberCardStorageSettingTask : BaseTask
	{
		public MemberCardStorageSettingTask()
		{
			type = ApiType.Type.MemberCardStorageSetting;
		}

		/// <param name='id'>
		/// Storage identifier.
		/// </param>
		/// <param name='name'>
		/// Name.
		/// </param>
		public void SetParameter(int id, string name)
		{
			// The name is passed through as given, with no length or empty check here.
			MemberCardStorageSettingParam param = new MemberCardStorageSettingParam();
			param.serial_id = id;
			param.name = name;
			
			Params = param;
		}
		
		
		protected override int Parse()
		{
			int result = base.Parse();
			if (result != 1) {
				return result;
			}

			
			return result;
		}
	}
}
