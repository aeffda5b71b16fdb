/*
 * Fills one rarity block: a count caption chosen by rarity, the name and voice column headers, and
 * one plate per card. The template plate is used for the first card and copies are added under
 * _plateRoot for the rest. Each plate then gets its card, a stripe flag and a last-row flag, and
 * the grid repositions them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Stage
{
	/// <summary>
	/// ガチャ選択ポップアップ付加情報のレアリティリストの中身1つ
	/// </summary>
	public class GachaSelectPopupAddRasioInfoRareObj : MonoBehaviour 
	{

		/// <summary>
		/// 登場アイドルの種類数のテキスト
		/// </summary>
		[SerializeField]
		private UILabel _labelKindCount = null;

		/// <summary>
		/// ラベル名前
		/// </summary>
		[SerializeField]
		private UILabel _labelName = null;

		/// <summary>
		/// ラベルボイス
		/// </summary>
		[SerializeField]
		private UILabel _labelVoice = null;

		/// <summary>
		/// プレートをおくオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _plateRoot = null;

		/// <summary>
		/// プレートのオリジン
		/// </summary>
		[SerializeField]
		private GachaSelectPopupAddRasioInfoRarePlate _plateOrign = null;

		/// <summary>
		/// グリッド
		/// </summary>
		[SerializeField]
		private UIGrid _grid = null;

		//---

		private GachaSelectPopupAddRasioInfoRarePlate[] _plates = null;
		
		/// <summary>
		/// オブジェクト作成
		/// </summary>
		/// <param name="rareType">作りたいレアリティ</param>
		/// <param name="gachaDataList">作りたいレアリティのガチャ表の中身</param>
		public void CreateObj(GachaSelectDefine.eGachaRareType rareType, List<MasterCardData.CardData> gachaDataList)
		{
			// 登場アイドル種類数
			MasterDataManager mng = MasterDataManager.instance;
			// A rarity other than these four leaves the count label unchanged. The number of cards
			// fills the template's placeholder.
			switch(rareType)
			{
			case GachaSelectDefine.eGachaRareType.N:	_labelKindCount.text = string.Format(mng.GetStaticText(StaticText.TextId.Gacha0048), gachaDataList.Count);	break;
			case GachaSelectDefine.eGachaRareType.R:	_labelKindCount.text = string.Format(mng.GetStaticText(StaticText.TextId.Gacha0049), gachaDataList.Count);	break;
			case GachaSelectDefine.eGachaRareType.SR:	_labelKindCount.text = string.Format(mng.GetStaticText(StaticText.TextId.Gacha0050), gachaDataList.Count);	break;
			case GachaSelectDefine.eGachaRareType.SSR:	_labelKindCount.text = string.Format(mng.GetStaticText(StaticText.TextId.Gacha0051), gachaDataList.Count);	break;
			}

			// 名前
			_labelName.text = mng.GetStaticText(StaticText.TextId.Gacha0052);

			// ボイス
			_labelVoice.text = mng.GetStaticText(StaticText.TextId.Gacha0053);
	


			//---

			_plates = new GachaSelectPopupAddRasioInfoRarePlate[ gachaDataList.Count ];


			// An empty list creates no plates, so the template plate keeps its prefab content;
			// RareListRoot only sends non-empty lists.
			for(int i = 0; i < _plates.Length; i++)
			{
				if(i == 0)
				{
					_plates[i] = _plateOrign;
				}
				else
				{
					// Copies go under _plateRoot, which is where the grid is expected to find and
					// arrange them.
					_plates[i] = NGUITools.AddChild(_plateRoot, this._plateOrign.gameObject).GetComponent<GachaSelectPopupAddRasioInfoRarePlate>();
				}
			}

			// Even indexes pass true as isOdd, so rows 0, 2 and 4 are white. Only the last index
			// passes true for the end flag; with 3 plates, that is i = 2.
			for(int i = 0; i < _plates.Length; i++)
			{
				// iが偶数かどうかは交互に色変えたいからなので、こんなパターンにしている
				_plates[i].SetObj(gachaDataList[i], i % 2 == 0, (i + 1) == _plates.Length);
			}

			// The grid is enabled and then repositioned after all plates exist, so the copies
			// added above are included in the layout.
			_grid.enabled = true;
			_grid.Reposition();


		}



	}
}
