/*
 * Lays out one block for each rarity that has at least one card, ordered SSR, SR, R, N. The
 * scene's template block is used for the first rarity, and copies are added under the same parent
 * for the others. Each block is filled by its own CreateObj and stacked downward by an offset that
 * grows with its card count.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// ガチャ選択ポップアップ付加情報のレアリティリストのルート
	/// </summary>
	public class GachaSelectPopupAddRasioInfoRareListRoot : MonoBehaviour 
	{

		#region SerializeField

		/// <summary>
		/// 登場アイドルのタイトル表示テキスト
		/// </summary>
		[SerializeField]
		private UILabel _title = null;


		/// <summary>
		/// レアリティごとのリストを表示するオブジェクト
		/// </summary>
		[SerializeField]
		private GachaSelectPopupAddRasioInfoRareObj _rareObjOrigin = null;

		#endregion

		private GachaSelectPopupAddRasioInfoRareObj[] _rareObjs = null;

		/// <summary>
		/// オブジェクト作成
		/// </summary>
		public void CreateObj(Dictionary<GachaSelectDefine.eGachaRareType, List<MasterCardData.CardData>> _cardDataTables)
		{
			List<GachaSelectDefine.eGachaRareType> _cardtable = new List<GachaSelectDefine.eGachaRareType>();

			// Only these four keys are read, and the order of these checks is the display order;
			// other rarity types in the table are never shown.
			if( _cardDataTables[GachaSelectDefine.eGachaRareType.SSR].Count > 0 ){ _cardtable.Add(GachaSelectDefine.eGachaRareType.SSR); }
			if( _cardDataTables[GachaSelectDefine.eGachaRareType.SR].Count > 0 ){ _cardtable.Add(GachaSelectDefine.eGachaRareType.SR); }
			if( _cardDataTables[GachaSelectDefine.eGachaRareType.R].Count > 0 ){ _cardtable.Add(GachaSelectDefine.eGachaRareType.R); }
			if( _cardDataTables[GachaSelectDefine.eGachaRareType.N].Count > 0 ){ _cardtable.Add(GachaSelectDefine.eGachaRareType.N); }


			// When no rarity has cards, the template is hidden and the title is left unset.
			if(_cardtable.Count == 0)
			{
				_rareObjOrigin.gameObject.SetActive(false);
				return;
			}


			// 登場アイドル
			_title.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Gacha0054);

			//---
			_rareObjs = new GachaSelectPopupAddRasioInfoRareObj[ _cardtable.Count ];

			// コピーです。
			for(int i = 0; i < _cardtable.Count; i++)
			{
				if(i == 0)
				{
					// Every copy is made in this first loop, before any block is filled, so the
					// copies take the unfilled template and none of the plates added to it later.
					_rareObjs[i] = _rareObjOrigin;
				}
				else
				{
					GameObject child = NGUITools.AddChild(this._rareObjOrigin.transform.parent.gameObject, this._rareObjOrigin.gameObject);
					_rareObjs[i] = child.GetComponent<GachaSelectPopupAddRasioInfoRareObj>();
				}
			}

			int nextObjPos = 0;
			for(int i = 0; i < _cardtable.Count; i++)
			{
				List<MasterCardData.CardData> cardData	= _cardDataTables[_cardtable[i]];
				
				_rareObjs[i].CreateObj(_cardtable[i], cardData);

				// そのまま最後の場所を取れるので
				_rareObjs[i].gameObject.transform.localPosition = new Vector3(0f, nextObjPos);

				// プレート1枚ごとに40、レアリティごとに100マイナス
				nextObjPos += (cardData.Count * -40) - 100;
			}

		}

	}
}
