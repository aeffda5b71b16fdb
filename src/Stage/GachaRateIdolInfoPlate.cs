/*
 * Fills one row of a gacha rate table for a single card: attribute icon, name, optional drop rate
 * and rate-up icon, and voice and solo-song markers. SetData looks the card up in master data and
 * changes nothing if it is not found. Otherwise it picks one of two layouts depending on whether
 * rates are shown for this gacha and card. It then repositions the parts, sets their visibility
 * and picks the row background. GachaRateInfoPlate creates one of these per card and supplies the
 * row's parity and whether it is the last row.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace Stage
{
	/// <summary>
	/// ガシャ説明プレート
	/// </summary>
	public class GachaRateIdolInfoPlate : MonoBehaviour {
		/// <summary>
		/// Indexes into posListNormal and posListRate, so both arrays must keep this order.
		/// </summary>
		private enum ePartsType {
			ICON_ATTR = 0,
			TEXT_NAME,
			TEXT_VOICE,
			TEXT_MUSIC,
			MAX
		}
		private const int PARTS_NUM = (int)ePartsType.MAX;

		//GACHA_RATE
		readonly Vector2[] posListNormal = {
			//属性
			new Vector2(-349, -4),
			//名前
			new Vector2(-307, -20),
			//声優
			new Vector2(227, -20),
			//楽曲
			new Vector2(320, -20),
		};

		//GACHA_RATE
		readonly Vector2[] posListRate = {
			//属性
			new Vector2(-354, -4),
			//名前
			new Vector2(-342, -20),
			//声優
			new Vector2(260, -20),
			//楽曲
			new Vector2(330, -20),
		};

		[SerializeField] private UISprite _plate = null;
		[SerializeField] private UISprite _iconAttribute = null;
		[SerializeField] private UISprite _iconRateUp = null;
		[SerializeField] private UILabel _textName = null;
		[SerializeField] private UILabel _textRate = null;
		[SerializeField] private UILabel _textVoice = null;
		[SerializeField] private UILabel _textMusic = null;

		/// <summary>
		/// データをセット
		/// </summary>
		public void SetData(int gachaId, int type, int cardId, bool isOdd, bool endPlate) {
			var masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
			var cardData = masterCardData.GetData(cardId);

			if (cardData != null) {
				bool gachaRateEnable = false;
				MasterGachaAvailable.GachaAvailable gachaAvailableData = SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaAvailable.Get(gachaId, cardId);
				// Rates appear only when the global GACHA_RATE_ENABLE flag is on and this gacha
				// has an availability entry for this card; that entry also supplies the rate and
				// rate-up values below.
				if (GameDefine.GACHA_RATE_ENABLE && gachaAvailableData != null) {
					gachaRateEnable = true;
				}

				var masterComments = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments;
				// 属性
				_iconAttribute.spriteName = string.Format("icon_type_{0:D2}", cardData.attribute);
				// 名前
				_textName.text = cardData.name;
				// Current positions are read so that only x and y are replaced from the chosen
				// table and each part keeps its z.
				Vector3 posIconZoku = _iconAttribute.transform.localPosition;
				Vector3 posTextName = _textName.transform.localPosition;
				Vector3 posTextVoice = _textVoice.transform.localPosition;
				Vector3 posTextMusic = _textMusic.transform.localPosition;
				if (gachaRateEnable) {
					//属性
					posIconZoku.x = posListRate[(int)ePartsType.ICON_ATTR].x;
					posIconZoku.y = posListRate[(int)ePartsType.ICON_ATTR].y;
					//名前
					posTextName.x = posListRate[(int)ePartsType.TEXT_NAME].x;
					posTextName.y = posListRate[(int)ePartsType.TEXT_NAME].y;
					//声優
					posTextVoice.x = posListRate[(int)ePartsType.TEXT_VOICE].x;
					posTextVoice.y = posListRate[(int)ePartsType.TEXT_VOICE].y;
					//楽曲
					posTextMusic.x = posListRate[(int)ePartsType.TEXT_MUSIC].x;
					posTextMusic.y = posListRate[(int)ePartsType.TEXT_MUSIC].y;
				} else {
					//属性
					posIconZoku.x = posListNormal[(int)ePartsType.ICON_ATTR].x;
					posIconZoku.y = posListNormal[(int)ePartsType.ICON_ATTR].y;
					//名前
					posTextName.x = posListNormal[(int)ePartsType.TEXT_NAME].x;
					posTextName.y = posListNormal[(int)ePartsType.TEXT_NAME].y;
					//声優
					posTextVoice.x = posListNormal[(int)ePartsType.TEXT_VOICE].x;
					posTextVoice.y = posListNormal[(int)ePartsType.TEXT_VOICE].y;
					//楽曲
					posTextMusic.x = posListNormal[(int)ePartsType.TEXT_MUSIC].x;
					posTextMusic.y = posListNormal[(int)ePartsType.TEXT_MUSIC].y;
				}
				//属性
				_iconAttribute.transform.localPosition = posIconZoku;
				//名前
				_textName.transform.localPosition = posTextName;
				//声優
				_textVoice.transform.localPosition = posTextVoice;
				//楽曲
				_textMusic.transform.localPosition = posTextMusic;

				// 排出率
				if (gachaRateEnable) {
					// Type 1 reads relativeOdds and type 2 reads relativeSrOdds; the last digit is
					// dropped and the result divided by 10000, so 12345 becomes 12340 and prints
					// as 1.234%. Any other type leaves the previous rate text in place but still
					// shows the label.
					if (type == 1) {
						int rate = (int)gachaAvailableData.relativeOdds;
						rate = rate - rate % 10;
						_textRate.text = string.Format("{0:0.000}%", (float)((float)rate / 10000f));
					} else if (type == 2) {
						int rate = (int)gachaAvailableData.relativeSrOdds;
						rate = rate - rate % 10;
						_textRate.text = string.Format("{0:0.000}%", (float)((float)rate / 10000f));
					}
					_textRate.gameObject.SetActive(true);

					// UP！
					if ((int)gachaAvailableData.upValue == 1) {
						// The UP icon appears only when upValue, truncated to int, equals exactly
						// 1.
						_iconRateUp.gameObject.SetActive(true);
					} else {
						_iconRateUp.gameObject.SetActive(false);
					}
				} else {
					_textRate.gameObject.SetActive(false);
					_iconRateUp.gameObject.SetActive(false);
				}

				// 声優
				if (masterComments.IsVoice(cardId)) {
					_textVoice.gameObject.SetActive(true);
				} else {
					_textVoice.gameObject.SetActive(false);
				}

				// ソロ
				if (cardData.soloValue > 0) {
					// The solo-song marker appears for any positive soloValue.
					_textMusic.gameObject.SetActive(true);
				} else {
					_textMusic.gameObject.SetActive(false);
				}

				// Sprite family 02 goes with the rate layout and 01 with the plain layout; the
				// last row takes the bottom piece and every other row takes the center piece.
				if (gachaRateEnable) {
					if (endPlate) {
						_plate.spriteName = "table_bottom_02_1";
					} else {
						_plate.spriteName = "table_center_02_1";
					}
				} else {
					if (endPlate) {
						_plate.spriteName = "table_bottom_01_1";
					} else {
						_plate.spriteName = "table_center_01_1";
					}
				}

				// Rows alternate in shade: isOdd rows are white and the rest are dimmed to 70%
				// grey; GachaRateInfoPlate flags indices 1, 3, 5 and so on, so the first row is
				// grey.
				if (isOdd) {
					_plate.color = Color.white;
				} else {
					_plate.color = new Color(0.7f, 0.7f, 0.7f);
				}
			}
		}
	}
}
