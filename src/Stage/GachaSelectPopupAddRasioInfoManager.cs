/*
 * Builds the rarity rate and card list content for one gacha. Awake prepares a table with one
 * empty list for each eGachaRareType value from 0 to 6. CreateObj gets the gacha's available
 * rewards, looks up each reward card, converts its game rarity to a gacha rarity and appends the
 * card to that list. It then hands rate row 0 to the rate root and the whole table to the rarity
 * list root. The lists are only ever appended to, so a second CreateObj call adds to the cards
 * from the first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// ガチャ選択ポップアップ付加情報のレアリティの出現率
	/// </summary>
	public class GachaSelectPopupAddRasioInfoManager : MonoBehaviour 
	{
		#region SerializeFields

		/// <summary>スクロールビュー</summary>
		[SerializeField]
		private UIScrollView _scrollView = null;

		/// <summary>レートのルート</summary>
		[SerializeField]
		private GachaSelectPopupAddRasioInfoRateRoot _rateRoot = null;

		/// <summary>レアリティリストのルート</summary>
		[SerializeField]
		private GachaSelectPopupAddRasioInfoRareListRoot _rareListRoot = null;

		#endregion

		/// <summary>カードレアリティごとに分けた表のカード情報</summary>
		private Dictionary<GachaSelectDefine.eGachaRareType, List<MasterCardData.CardData>> _cardDataTable = null;
        	
		/// <summary>
		/// Awake
		/// </summary>
		private void Awake()
		{
			// The keys are the enum values cast from 0 through 6; a card converting to any other
			// rarity would make the dictionary indexer throw KeyNotFoundException when the card is
			// added.
			_cardDataTable = new Dictionary<GachaSelectDefine.eGachaRareType, List<MasterCardData.CardData>>(7);
			for(int i = 0; i < 7; i++)
			{
				_cardDataTable.Add((GachaSelectDefine.eGachaRareType)i,new List<MasterCardData.CardData>());
			}
		}

		/// <summary>
		/// オブジェクト作成
		/// </summary>
		public void CreateObj(int gachaId)
		{
			MasterDataManager mng = MasterDataManager.instance;

			List<MasterGachaAvailable.GachaAvailable> gachaAvailableData = mng.masterGachaAvailable.GetListWithGachaId(gachaId);

			MasterCardData masterCardData						= mng.masterCardData;
			MasterCardData.CardData cardData					= null;
			MasterGachaAvailable.GachaAvailable gachaAvailable	= null;

			// カードデータテーブルを作成
			for(int i = 0; i < gachaAvailableData.Count; i++)
			{
				gachaAvailable	= gachaAvailableData[i];
				cardData		= masterCardData.GetData(gachaAvailable.rewardId);

				GachaSelectDefine.eGachaRareType rare = GachaSelectDefine.Changer.GameToGacha((GameDefine.eCardRarity)(int)cardData.rarity);

				// Within each rarity, cards keep the order in which GetListWithGachaId returned
				// them.
				this._cardDataTable[rare].Add(cardData);
			}

			// レートを設定
			MasterGachaRate.GachaRate rate = mng.masterGachaRate.GetDictionary(gachaId,0); // ※0で固定

			// The rate root only receives the rate row; the card table goes to the rarity list
			// root next.
			_rateRoot.SetObj(rate);

			// 登場アイドルを設定
			_rareListRoot.CreateObj(this._cardDataTable);
		}
		
		/// <summary>
		/// 進化前の中身を表示する時
		/// </summary>
		private void ChangeTabEvolvePrev()
		{

		}

		/// <summary>
		/// 進化後の中身を表示する時
		/// </summary>
		private void ChangeTabEvolveAfter()
		{
			
		}
	}
}
