/*
 * Sends the set of cards to place in one storage; a successful response changes no local data.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberCardStorageChangeParam : BaseParam
	{
		public int serial_id;
		public int[] card_serial_ids = new int[20];
	}
	
	
	public class MemberCardStorageChangeTask : BaseTask
	{
		public MemberCardStorageChangeTask()
		{
			type = ApiType.Type.MemberCardStorageChange;
		}

		/// <param name='storageId'>
		/// Storage identifier.
		/// </param>
		/// <param name='serialIds'>
		/// Serial identifiers.
		/// </param>
		public void SetParameter(int storageId, int[] serialIds)
		{
			MemberCardStorageChangeParam param = new MemberCardStorageChangeParam();
			int count = 0;
			// Non-positive ids are skipped and positive ones are packed to the front of the
			// buffer. The buffer has 20 slots, so at most 20 positive ids fit. Resize then trims
			// it, so {5,0,9} becomes {5,9}.
			for (int i=0;i<serialIds.Length;i++) {
				if (serialIds[i] > 0) {
					param.card_serial_ids[count] = serialIds[i];
					count++;
				}
			}
			
			System.Array.Resize(ref param.card_serial_ids, count);
			
			param.serial_id = storageId;
			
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
