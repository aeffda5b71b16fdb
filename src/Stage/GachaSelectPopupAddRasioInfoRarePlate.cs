/*
 * Fills one table row. It sets the type icon from the zero-padded attribute, the card name, and a
 * mark when the master card comments report a voice for the card. It also picks a bottom or centre
 * plate sprite and a white or grey tint.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ガチャ選択ポップアップ付加情報のレアリティリストの中の1つのプレート
	/// </summary>
	public class GachaSelectPopupAddRasioInfoRarePlate : MonoBehaviour 
	{

		#region SerializeField

		/// <summary>
		/// プレート
		/// </summary>
		[SerializeField]
		private UISprite _spritePlate = null;

		/// <summary>
		/// アイドルのアイコン
		/// </summary>
		[SerializeField]
		private UISprite _spriteIconType = null;

		/// <summary>
		/// アイドルの名前
		/// </summary>
		[SerializeField]
		private UILabel _labelName = null;

		/// <summary>
		/// アイドルの声を聴いたかどうか
		/// </summary>
		[SerializeField]
		private UILabel _labelVoicePlay = null;

		#endregion
	
		
		/// <summary>
		/// オブジェクト作成
		/// </summary>
		public void SetObj(MasterCardData.CardData cardData, bool isOdd, bool endPlate)
		{
			// Attribute 3 gives "icon_type_03".
			_spriteIconType.spriteName	= "icon_type_" + cardData.attribute.ToString().PadLeft(2,'0');
			_labelName.text				= cardData.name;
			// 聞いたか？  はい or 空白
			MasterCardComments cc = MasterDataManager.instance.masterCardComments;

			// The column shows "○" when IsVoice is true for the card id, and is empty otherwise.
			_labelVoicePlay.text = cc.IsVoice(cardData.id) ? "○" : string.Empty;

			// 最後のプレートだったらスプライトを変える
			if(endPlate)
			{
				// The last row uses the bottom-edge sprite and every other row uses the centre
				// sprite.
				_spritePlate.spriteName = "table_bottom_01_1";
			}
			else
			{
				_spritePlate.spriteName = "table_center_01_1";
			}

			// The caller passes true for even indexes, so the first row is white and the second is
			// grey at 0.7 of each channel.
			if(isOdd) _spritePlate.color = Color.white;
			else _spritePlate.color = new Color(0.7f, 0.7f, 0.7f);
		}

	}
}
