/*
 * Trains a card with material cards. SetParameter packs the positive material serials, fixes the
 * skill flag at 1, and keeps the base serial and the materials. Parse writes the new exp and skill
 * level and fills trainingTemp with the exp gained and the success and skill-up flags. It then
 * deletes the materials locally.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberTrainingTask : BaseTask
	{
		private int _baseSerialId;
		private int[] _materialSerialIds = new int[20];

		public MemberTrainingTask ()
		{
			type = ApiType.Type.MemberTraining;
		}
		
		public void SetParameter (int serialId, int[] materialSerialIds)
		{
			MemberTrainingTaskParam param = new MemberTrainingTaskParam ();
			param.base_serial_id = serialId;
			
			int count = 0;
			for (int i=0; i<materialSerialIds.Length; i++) {
				if (materialSerialIds [i] > 0) {
					param.material_serial_ids [count] = materialSerialIds [i];
					count++;
				}
			}
			_baseSerialId = serialId;
			_materialSerialIds = materialSerialIds;
			
			System.Array.Resize (ref param.material_serial_ids, count);
			
			// スキルフラグを1で固定する
			param.idol_skill_flag = 1;
			
			Params = param;
		}
		
		protected override int Parse ()
		{
			int result = base.Parse ();
			
			// 失敗したら返す
			if (result != 1) {
				return result;
			}

			TempData.TrainingTempData trainingTempData = SingletonMonoBehaviour<TempData>.instance.trainingTemp;

			JsonData resultData = ResponseData ["data"];
			
			// 訓練中のカードを探す
			WorkCardData workCardData = WorkDataManager.instance.cardData;
			// This card's exp is read for the gain before it is overwritten, so exp 100 and
			// after_exp 250 give getExp 150.
			WorkCardData.CardData beforeCardData = workCardData.GetCardDataWithSerial (_baseSerialId);
			
			// レスポンスからステータス系を上書きする
			trainingTempData.getExp = (resultData ["after_exp"].ToInt () - beforeCardData.exp);
			beforeCardData.exp = resultData ["after_exp"].ToInt ();
			beforeCardData.SetLiveSkillLevel (resultData ["after_skill_level"].ToInt ());
			
			// success_type 2 sets successFlag; any other value clears it.
			if (resultData ["success_type"].ToInt() == 2) {
				trainingTempData.successFlag = true;
			} else {
				trainingTempData.successFlag = false;
			}
			
			// レスポンスで訓練後のカードのスキルレベルが訓練前のスキルレベルより大きい場合はスキル上昇フラグON
			if( trainingTempData.beforeSkillLevel < resultData["after_skill_level"].ToInt() ) {
				// beforeSkillLevel is read from trainingTemp, so it must hold the level from
				// before training when Parse runs; equal levels leave the flag off.
				trainingTempData.beforeSkillFlag = true;
			}else{
				trainingTempData.beforeSkillFlag = false;
			}
			
			// 訓練で消費したカードを削除する
			for (int i=0; i<_materialSerialIds.Length; i++) {
				if (_materialSerialIds [i] > 0) {
					// カード削除関数（初期化時にシリアルを０で埋める）
					workCardData.DeleteCardData (_materialSerialIds [i]);
					// Zeroing writes into the caller's array, since it was stored by reference.
					_materialSerialIds [i] = 0;
				}
			}
			
			return result;
		}
	}
}
