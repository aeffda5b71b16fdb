/*
 * Sums the fan counts of every owned character by attribute and writes the Cute, Cool, Passion and
 * overall totals into four labels when the component starts. Start zeroes three counters, and
 * CalcFanNum adds each character's fans to the counter of its master attribute, which it finds
 * through GetMasterCharaData. SetFanNumTextAll then adds up the total and passes each number to
 * SetFanNumText, which formats it with the work data's CreateFanCountString.
 */
using UnityEngine;


namespace Stage
{
	/*
	 *	@brief		ファン数詳細ポップアップのファン内訳部分クラス
	 */
	public class FanNumDetailPopup : PopupLabelOnly
	{
		/// <summary>
		/// The enum values double as indexes into _fanNumLabelArray, so the labels must be assigned
		/// in the order Cute, Cool, Passion, then Total.
		/// </summary>
		public enum FanType
		{
			Cute = 0,
			Cool,
			Passion,
			Total,
		}

        #region プロパティ
		[SerializeField]
		private UILabel[] _fanNumLabelArray = null;
        #endregion

		/*
		 * @brief	起動
		 */
		private void Start()
		{
			// CalcFanNum adds to the values passed in rather than resetting them, so the counters
			// have to start at zero here.
			int cute_fan_num = 0;
			int cool_fan_num = 0;
			int passion_fan_num = 0;
			CalcFanNum(ref cute_fan_num, ref cool_fan_num, ref passion_fan_num);
			
			// ポップアップ表示
			SetFanNumTextAll(cute_fan_num, cool_fan_num, passion_fan_num);
		}

		/*
		 * @brief		ファン率計算
		 * 
		 * @param[out]	ロジックから取得した可愛いファン数カウント用の変数の参照
		 * @param[out]	ロジックから取得した格好いいファン数カウント用の変数の参照
		 * @param[out]	ロジックから取得した情熱ファン数カウント用の変数の参照
		 */
		public void CalcFanNum(ref int cute_fan_num, ref int cool_fan_num, ref int passion_fan_num)
		{
			// キャラデータ
			WorkCharaData charaData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData;
			
			// ファン総数算出
			foreach ( var work_chara_data in charaData.dictionary.Values )
			{
				// キャラの属性取得
				MasterCharaData.CharaData chara_data = GetMasterCharaData(work_chara_data);

				// nullは処理しない
				if (chara_data == null) {
					continue;
				}

				int attribute = (int)chara_data.attribute;
				int fan = (int)work_chara_data.fan;

				// 属性別の数をカウント
				switch ( (GameDefine.eAttributeType)attribute ) {
				case GameDefine.eAttributeType.Cute: cute_fan_num += fan; break;
				case GameDefine.eAttributeType.Cool: cool_fan_num += fan; break;
				// An attribute other than these three matches no case, so that character's fans
				// are left out of every count, including the total.
				case GameDefine.eAttributeType.Passion: passion_fan_num += fan; break;
				}
			}
		}

		/*
		 * @brief		マスターデータを取得
		 * @param[in]	ワークデータ
		 *
		 * @return マスターデータクラス
		 */
		public MasterCharaData.CharaData GetMasterCharaData(WorkCharaData.CharaData work_chara_data)
		{
			// マスターデータが取れていればそれを返す
			if (work_chara_data.data != null) {
				return work_chara_data.data;
			}

			// マスターデータからキャラIDで検索
			MasterCharaData masterCharaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData;
			// Without cached master data, the whole master dictionary is scanned linearly and the
			// first entry whose charaId equals the work data's id is returned; null comes back
			// when none matches.
			foreach (MasterCharaData.CharaData chara_data in masterCharaData.dictionary.Values) {
				if ((int)chara_data.charaId == (int)work_chara_data.id) {
					return chara_data;
				}
			}
			return null;
		}

		/*
		 * @brief	ポップアップ表示
		 *
		 * @param[in]	可愛い属性ファン数
		 * @param[in]	格好いい属性ファン数
		 * @param[in]	情熱属性ファン数
		 */
		public void SetFanNumTextAll(int cute_fan_num, int cool_fan_num, int passion_fan_num)
		{
			WorkCharaData charaData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData;

			int total_fun_num = cute_fan_num + cool_fan_num + passion_fan_num;

			// 表示
			SetFanNumText( FanType.Cute, cute_fan_num, charaData );
			SetFanNumText( FanType.Cool, cool_fan_num, charaData );
			SetFanNumText( FanType.Passion, passion_fan_num, charaData );
			SetFanNumText( FanType.Total, total_fun_num, charaData );
		}

		/*
		 * @brief	ファン数表示
		 *
		 * @param[in]	ファン属性
		 * @param[in]	ファン数
		 * @param[in]	ファンを持ってるキャラのワークデータ
		 */
		public void SetFanNumText( FanType fan_type, int fan_num, WorkCharaData work_chara_data )
		{
            // コンポーネントの存在確認
			if ( _fanNumLabelArray == null || _fanNumLabelArray[(int)fan_type] == null ) {
				// A missing array or a missing label for this slot leaves the display unchanged
				// instead of throwing.
				return;
			}
			
			// 算出した数値をセット
			_fanNumLabelArray[(int)fan_type].text = work_chara_data.CreateFanCountString( fan_num );
		}
	}
}
