/*
 * Builds one rarity section of a gacha rate table: a header row with column captions and a card
 * count, followed by one GachaRateIdolInfoPlate row per card laid out in a UIGrid. SetData decides
 * once per gacha whether the rate column is shown and moves the header captions to the matching
 * layout. It then fills the captions from master text, and instantiates and fills one row per
 * card, passing each row its parity and whether it is last. The section height is stored at the
 * end and returned by GetHeight.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// ガシャ説明プレート
	/// </summary>
	public class GachaRateInfoPlate : MonoBehaviour
	{
		/// <summary>
		/// Indexes into posListNormal and posListRate, which must keep this order.
		/// </summary>
		private enum ePartsType  {
			TEXT_NAME = 0,
			TEXT_VOICE,
			TEXT_MUSIC,
			MAX
		}
		private const int PARTS_NUM = (int)ePartsType.MAX;

		[SerializeField] private GameObject _prefabRateIdolInfoPlate = null;
		[SerializeField] private UISprite _plate = null;
		[SerializeField] private UILabel _textRareCount = null;
		[SerializeField] private UILabel _textName = null;
		[SerializeField] private UILabel _textRate = null;
		[SerializeField] private UILabel _textVoice = null;
		[SerializeField] private UILabel _textMusic = null;
		[SerializeField] private UIGrid _grid = null;

		private int _height = 0;

		//レート表示無し
		readonly Vector2[] posListNormal = {
			new Vector2(-100, 0),
			new Vector2( 237, 0),
			new Vector2( 331, 0),
		};

		//レート表示あり
		readonly Vector2[] posListRate = {
			new Vector2(-120, 0),
			new Vector2( 270, 0),
			new Vector2( 342, 0),
		};

		/// <summary>
		/// データをセット
		/// </summary>
		public void SetData(int gachaId, int type, GachaSelectDefine.eGachaRareType rarity, List<MasterCardData.CardData> cardDataList) {
			var masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			bool gachaRateEnable = false;
			List<MasterGachaAvailable.GachaAvailable> gachaAvailableDataList = SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaAvailable.GetListWithGachaId(gachaId);
			// Here the rate column depends only on the gacha having any availability entry, while
			// each row checks its own card, so a row can hide its rate under a header that shows
			// the column.
			if (GameDefine.GACHA_RATE_ENABLE && gachaAvailableDataList != null && gachaAvailableDataList.Count > 0) {
				gachaRateEnable = true;
			}

			// Only x and y come from the table; each caption keeps its z.
			Vector3 posTextName = _textName.transform.localPosition;
			Vector3 posTextVoice = _textVoice.transform.localPosition;
			Vector3 posTextMusic = _textMusic.transform.localPosition;
			if (gachaRateEnable) {
				_plate.spriteName = "table_top_02_1";
				//名前
				posTextName.x = posListRate[(int)ePartsType.TEXT_NAME].x;
				posTextName.y = posListRate[(int)ePartsType.TEXT_NAME].y;
				//声優
				posTextVoice.x = posListRate[(int)ePartsType.TEXT_VOICE].x;
				posTextVoice.y = posListRate[(int)ePartsType.TEXT_VOICE].y;
				//楽曲
				posTextMusic.x = posListRate[(int)ePartsType.TEXT_MUSIC].x;
				posTextMusic.y = posListRate[(int)ePartsType.TEXT_MUSIC].y;
				_textRate.gameObject.SetActive(true);
			} else {
				_plate.spriteName = "table_top_01_1";
				//名前
				posTextName.x = posListNormal[(int)ePartsType.TEXT_NAME].x;
				posTextName.y = posListNormal[(int)ePartsType.TEXT_NAME].y;
				//声優
				posTextVoice.x = posListNormal[(int)ePartsType.TEXT_VOICE].x;
				posTextVoice.y = posListNormal[(int)ePartsType.TEXT_VOICE].y;
				//楽曲
				posTextMusic.x = posListNormal[(int)ePartsType.TEXT_MUSIC].x;
				posTextMusic.y = posListNormal[(int)ePartsType.TEXT_MUSIC].y;
				_textRate.gameObject.SetActive(false);
			}
			_textName.transform.localPosition = posTextName;
			_textVoice.transform.localPosition = posTextVoice;
			_textMusic.transform.localPosition = posTextMusic;

			// 属性・カード数
			switch (rarity) {
			// Each rarity uses its own count text, with the card count as the format argument; a
			// rarity outside these four leaves the previous text unchanged.
			case GachaSelectDefine.eGachaRareType.N:
				_textRareCount.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Gacha0048), cardDataList.Count);
				break;
			case GachaSelectDefine.eGachaRareType.R:
				_textRareCount.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Gacha0049), cardDataList.Count);
				break;
			case GachaSelectDefine.eGachaRareType.SR:
				_textRareCount.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Gacha0050), cardDataList.Count);
				break;
			case GachaSelectDefine.eGachaRareType.SSR:
				_textRareCount.text = string.Format(masterDataManager.GetStaticText(StaticText.TextId.Gacha0051), cardDataList.Count);
				break;
			}

			// 名前
			_textName.text = masterDataManager.GetStaticText(StaticText.TextId.Gacha0052);
			// 排出率
			_textRate.text = masterDataManager.masterString.GetText(MasterString.eCategory.Gacha, 1);//'排出率
			// 声優
			_textVoice.text = masterDataManager.GetStaticText(StaticText.TextId.Gacha0053);
			// 楽曲
			_textMusic.text = masterDataManager.GetStaticText(StaticText.TextId.Gacha0060);

			for (int i = 0; i < cardDataList.Count; i++) {
				// Setting transform.parent keeps the world transform, so the local scale is reset
				// to one after the row is moved under the grid.
				GameObject createObject = Instantiate(_prefabRateIdolInfoPlate);
				var obj = createObject.GetComponent<GachaRateIdolInfoPlate>();
				obj.transform.parent = _grid.gameObject.transform;
				obj.transform.localScale = Vector3.one;

				bool isOdd = false;
				bool lastPlate = false;

				// 偶奇
				if (i % 2 == 1) {
					// Odd indices are flagged, so with four cards rows 1 and 3 are white and rows
					// 0 and 2 are grey.
					isOdd = true;
				}
				// 最後のプレート
				if (i == cardDataList.Count - 1) {
					// Only the final index gets the bottom background; with a single card, row 0
					// is both the first row and the last.
					lastPlate = true;
				}
				obj.SetData(gachaId, type, (int)cardDataList[i].id, isOdd, lastPlate);
			}
			// The grid is enabled and repositioned once, after all rows exist, so every row is
			// placed in a single pass.
			_grid.enabled = true;
			_grid.Reposition();

			// The height is 40 units per row, so 5 cards give 200; the header is not counted, and
			// an empty list gives 0.
			_height = 40 * cardDataList.Count;
		}

		/// <summary>
		/// 高さを取得する
		/// </summary>
		public int GetHeight() {
			// Returns 0 until SetData has run.
			return _height;
		}
	}
}
