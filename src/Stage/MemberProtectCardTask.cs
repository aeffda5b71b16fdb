/*
 * Toggles the protect state of several cards. The positive serials are sent, and on success each
 * card's local protect flag is flipped.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberProtectCardTask : BaseTask
	{
		private int[] _serialIds = new int[20];



		public MemberProtectCardTask()
		{
			type = ApiType.Type.MemberProtect;
		}
		
		public void SetParameter(int[] serialIds)
		{
			MemberProtectCardTaskParam param = new MemberProtectCardTaskParam();
			int count = 0;
			for (int i=0;i<serialIds.Length;i++) {
				if (serialIds[i] > 0) {
					param.serial_ids[count] = serialIds[i];
					count++;
				}
			}
			
			// The caller's array is kept as is, including zero entries, which Parse skips.
			_serialIds = serialIds;
			System.Array.Resize(ref param.serial_ids, count);
			
			Params = param;
		}
		
		
		protected override int Parse()
		{
			int result = base.Parse();
			
			if (result != 1) {
				return result;
			}

			WorkCardData workCardData = WorkDataManager.instance.cardData;
			
			for (int i=0; i<_serialIds.Length; i++) {
				if (_serialIds[i] > 0) {
					WorkCardData.CardData cardData = workCardData.GetCardDataWithSerial(_serialIds[i]);
					// The flag is inverted rather than read from the response, so the local flag
					// must match the server's state before the call.
					if (cardData.isProtect) {
						cardData.isProtect = false;
					} else {
						cardData.isProtect = true;
					}
				}
			}
			
			return result;
		}
	}
}
