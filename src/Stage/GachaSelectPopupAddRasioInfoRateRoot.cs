/*
 * Writes one rate row for each rarity whose rate is at least 1, in SSR, SR, R, N order. Rows are
 * filled into the next free slot, so skipped rarities leave no gaps, and any unused slots have
 * their title hidden.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ガチャ選択ポップアップ付加情報のレアリティごとの出現率のルート
	/// </summary>
	public class GachaSelectPopupAddRasioInfoRateRoot : MonoBehaviour 
	{
		#region SerializeField

		/// <summary>
		/// 最初に出る説明ですね
		/// </summary>
		[SerializeField]
		private UILabel _title = null;

		/// <summary>
		/// レアリティごとの入れ物クラス
		/// </summary>
		[System.Serializable]
		public class RareObj
		{

			/// <summary>
			/// ステータス種類の説明テキスト
			/// </summary>
			[SerializeField]
			private UILabel _title = null;

			/// <summary>
			/// title
			/// </summary>
			public UILabel title {  get { return _title; } }


			/// <summary>
			/// 確率テキスト
			/// </summary>
			[SerializeField]
			private UILabel _odds = null;

			/// <summary>
			/// 確率テキスト
			/// </summary>
			public UILabel odds {  get { return _odds; } }
		}

		/// <summary>
		/// レアリティごと確率
		/// </summary>
		[SerializeField]
		private RareObj[] _rareObjs = new RareObj[4];

		#endregion
		
		/// <summary>
		/// オブジェクト作成
		/// </summary>
		public void SetObj(MasterGachaRate.GachaRate rate)
		{
			MasterDataManager mng = MasterDataManager.instance;

			// pad is the index of the next free slot and, at the end, the number of filled slots.
			// With four checks it never goes above 4.
			int pad = 0;

			// SSRの出現率が1以上
			if (rate.rateSSR >= 1f)
			{
				// Rates below 1 are skipped. For example, SSR 3, SR 12, R 85 and N 0 fill slots 0
				// to 2, and slot 3 is hidden.
				_rareObjs[pad].title.text = mng.GetStaticText(StaticText.TextId.Gacha0047);
				_rareObjs[pad].odds.text  = string.Format(mng.GetStaticText(StaticText.TextId.Gacha0043), rate.rateSSR);
				pad++;
			}

			// SRの出現率が1以上
			if (rate.rateSR >= 1f)
			{
				_rareObjs[pad].title.text = mng.GetStaticText(StaticText.TextId.Gacha0046);
				_rareObjs[pad].odds.text  = string.Format(mng.GetStaticText(StaticText.TextId.Gacha0043), rate.rateSR);
				pad++;
			}

			// Rの出現率が1以上
			if (rate.rateR >= 1f)
			{
				_rareObjs[pad].title.text = mng.GetStaticText(StaticText.TextId.Gacha0045);
				_rareObjs[pad].odds.text  = string.Format(mng.GetStaticText(StaticText.TextId.Gacha0043), rate.rateR);
				pad++;
			}

			// Nの出現率が1以上
			if (rate.rateN >= 1f)
			{
				_rareObjs[pad].title.text = mng.GetStaticText(StaticText.TextId.Gacha0044);
				_rareObjs[pad].odds.text  = string.Format(mng.GetStaticText(StaticText.TextId.Gacha0043), rate.rateN);
				pad++;
			}



			// 残りはアクティブOFF
			for(int i = pad; i < _rareObjs.Length; i++)
			{
				// Only the title label's GameObject is deactivated here; the odds label is not
				// touched.
				_rareObjs[i].title.gameObject.SetActive(false);
			}
		}


	}
}
