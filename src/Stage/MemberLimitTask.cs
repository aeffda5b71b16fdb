/*
 * Raises a card's step by consuming material cards. SetParameter sends the base serial and the
 * packed positive material serials. On success, Parse sets the base card's step from after_step
 * and deletes each material locally.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberLimitTask : BaseTask
	{
		private int _baseSerialId;
		private int[] _materialSerialIds = new int[20];
		
		public MemberLimitTask ()
		{
			type = ApiType.Type.MemberExceed;
		}
		
		public void SetParameter (int serialId, int[] materialSerialIds)
		{
			MemberLimitTaskParam param = new MemberLimitTaskParam ();
			param.base_serial_id = serialId;
			
			int count = 0;
			for (int i=0; i<materialSerialIds.Length; i++) {
				if (materialSerialIds [i] > 0) {
					param.material_serial_ids [count] = materialSerialIds [i];
					count++;
				}
			}
			_baseSerialId = serialId;
			// The caller's array itself is kept, not a copy, so the zeroing in Parse shows up in
			// that array.
			_materialSerialIds = materialSerialIds;
			
			System.Array.Resize (ref param.material_serial_ids, count);
			
			Params = param;
		}
		
		protected override int Parse ()
		{
			// タスク完了処理
			int result = base.Parse ();
			
			// 失敗したら返す
			if (result != 1) {
				return result;
			}
			
			// レスポンスのJsonを取り出す。 
	        JsonData resultData = ResponseData ["data"];

			WorkCardData workCardData = WorkDataManager.instance.cardData;
			WorkCardData.CardData baseCardData = workCardData.GetCardDataWithSerial (_baseSerialId);
			baseCardData.step = resultData ["after_step"].ToInt ();

			// Each positive serial is deleted and its slot set to 0, so a second Parse on the same
			// array deletes nothing.
			for (int i=0; i<_materialSerialIds.Length; i++) {
				if (_materialSerialIds [i] > 0) {
					workCardData.DeleteCardData (_materialSerialIds [i]);
					_materialSerialIds [i] = 0;
				}
			}

			return result;
		}
	}
}
