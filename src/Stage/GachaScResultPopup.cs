/*
 * Fills a gacha result popup with one obtained idol card and switches its layout between a present
 * variant and a normal variant. Init must run first: it creates the card icon under the reward
 * icon and sets the title text. SetResultData then hides and clears every widget and shows the
 * idol ones again. It fills in the name, the attribute and rarity sprites, the count text and the
 * star label, and centres the caution row. SetPresentMessageData picks the title and content
 * offsets and the popup height that GetHeight hands back to the caller; until it runs, that height
 * is 0.
 */
using UnityEngine;

namespace Stage
{
	public class GachaScResultPopup : MonoBehaviour
	{
		// 定数.
		private const string RARITY_ICON = "icon_rarity_{0:00}";
		private const string ATTRIBUTE_ICON = "icon_type_{0:00}";

		private const int STRING_INDEX_ITEM_NAME = 6; 			// 「アイテムの名称」用
		private const int STRING_INDEX_IDOL_NUM = 18; 			// 「回目」用
		private const int STRING_INDEX_RESULT_TITLE = 19; 		// 「おめでとうございます」用.
		private const int STRING_INDEX_RESULT_ITEM_EXPLAIN = 20;// 「アイテムを○○こゲットしました」用.
		private const int STRING_INDEX_RESULT_IDOL_EXPLAIN = 21;// 「アイドルをゲットしました」用
		private const int STRING_INDEX_RESULT_ITEM_CAUTION = 22;// 「アイテムはプレゼントボックスへ転送されました。」用.
		private const int STRING_INDEX_RESULT_IDOL_CAUTION = 23;// 「アイドルはアイドル一覧でご確認いただけます。」用.

		/// <summary>
		/// SetResultData writes this constant into the star rank label, so that label does not come
		/// from the card data.
		/// </summary>
		private const int STRING_STAR_RANK = 1;

		/// <summary>
		/// Used to take half of a widget's width when the caution arrow and label are placed side
		/// by side.
		/// </summary>
		private const float HALF_SIZE = 0.5f;

		// カード.
		protected const string CARD_S_ASSET_PATH = "Card/{0:D6}/card/card_{0:D6}_s";

		// プレゼント内容.
		private const float TITLE_CONTENT_POS_PRESENT = 0.0f;	// プレゼント用
		// 通常.
		private const float TITLE_POS_NORMAL = -22.0f;			// 通常用
		/// <summary>
		/// The normal layout pushes the title down 22 units and the content down 27, while the
		/// present layout keeps both at 0.
		/// </summary>
		private const float CONTENT_POS_NORMAL = -27.0f;		// 通常用

		// ポップアップのサイズ.
		private const float POPUP_PRESENT_HEIGHT = 380.0f;		// プレゼント用
		/// <summary>
		/// The present popup is 50 units taller than the normal one (380 against 330), which leaves
		/// room for the caution row that only the present layout shows.
		/// </summary>
		private const float POPUP_NORMAL_HEIGHT = 330.0f;		// 通常用

		// 変更するテキストのインデックス.
		private const int TITLE_TEXT_INDEX = 81;

		// ガチャ結果（アイテム）
		[SerializeField] private UITexture _rewardIcon; 		// アイコン画像
		[SerializeField] private UILabel _nameCardLabel;		// アイテム名称
		[SerializeField] private UILabel _cardCountLabel;		// 何枚目のカードを取ったか
		[SerializeField] private UISprite _attributeSprite;		// 属性のアイコン
		[SerializeField] private UISprite _raritySprite;		// レアリティのアイコン
		[SerializeField] private UISprite _starSprite;			// 星のアイコン
		[SerializeField] protected GameObject _prefabCardIcon;	// アイドルの基底Prefab
		/// <summary>
		/// Created in Init and null before it, so SetResultData throws if Init has not run.
		/// </summary>
		private CardIcon _cardIcon;								// アイドルのカードアイコン
		[SerializeField] private UILabel _title; 				// 上の説明文
		[SerializeField] private UILabel _cautionLabel;			// 下の説明文
		[SerializeField] private UISprite _cautionSprite;		// 下の矢印
		[SerializeField] private GameObject _cardObject;		// アイドルなどのオブジェクト表示用
		[SerializeField] private UILabel _starRankLabel; 		// 星のランク用のテキスト
		[SerializeField] private GameObject _titleObj;			// タイトル表示用
		[SerializeField] private GameObject _contentObj; 		// 文章のコンテンツ表示用
		private Texture2D _texture;								// アイドルのテクスチャ
		/// <summary>
		/// Written only by SetPresentMessageData and read through GetHeight; it keeps the float
		/// default 0 until the first call.
		/// </summary>
		private float _popupHeight; 							// ポップアップのサイズ

		public float GetHeight()
		{
			return _popupHeight;
		}

		/// <summary>
		/// カードのアイコンを生成
		/// </summary>
		public void Init()
		{
			// AddChild parents the prefab instance under the reward icon, so the card icon draws
			// in its place; the prefab must carry a CardIcon, or the next line fails on a null
			// reference.
			GameObject dupItem = NGUITools.AddChild(_rewardIcon.gameObject, _prefabCardIcon);
			_cardIcon = dupItem.GetComponent<CardIcon>();
			_cardIcon.SetActiveAll( false );
			_title.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gacha0107);
		}

		/// <summary>
		/// アイドル用のパネルに情報を反映
		/// </summary>
		/// <param name="cardData">データベースに存在するカードのデータ</param>
		/// <param name="texture">アイドルのテクスチャデータ</param>
		public void SetResultData( MasterCardData.CardData cardData, Texture2D texture )
		{
			// Everything is first hidden and cleared so that nothing from an earlier result stays
			// on screen; the idol widgets are then switched back on further down.
			_title.gameObject.SetActive( true );
			_rewardIcon.gameObject.SetActive(true);
			_attributeSprite.gameObject.SetActive(false);
			_raritySprite.gameObject.SetActive(false);
			_starSprite.gameObject.SetActive(false);
			_cardCountLabel.gameObject.SetActive(false);
			_cardObject.SetActive(false);
			_rewardIcon.mainTexture = null;
			_cardIcon.SetTexture( null );
			_cardIcon.SetActiveAll( false );

			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

			// アイドルのカード画像追加.
			_cardObject.SetActive(true);
			_cautionLabel.text = masterString.GetText( MasterString.eCategory.EventCommon, STRING_INDEX_RESULT_IDOL_CAUTION );

			// アイドル用の物が見えるようにする
			_attributeSprite.gameObject.SetActive(true);
			_raritySprite.gameObject.SetActive(true);
			_starSprite.gameObject.SetActive(true);
			_cardObject.SetActive(true);
			_cardCountLabel.gameObject.SetActive(true);

			// アイドルの名前を追加.
			_nameCardLabel.text = (string)cardData.name;

			//レアリティを追加.
			_attributeSprite.spriteName = string.Format(ATTRIBUTE_ICON, cardData.attribute);
			_raritySprite.spriteName = string.Format(RARITY_ICON, cardData.rarity);

			// カードのアイコンを追加
			_cardIcon.SetTexture( texture );

			// 何枚目の文言を出す
			_cardCountLabel.text = string.Format( masterString.GetText( MasterString.eCategory.EventCommon, STRING_INDEX_IDOL_NUM ), 1 );

			// 星の数を出す.
			_starRankLabel.text = STRING_STAR_RANK + "";

			// 文言の位置調整.
			Vector3 cautionSpritePos = _cautionSprite.transform.localPosition;
			// The arrow moves left by half the label width and the label moves right by half the
			// arrow width; for example, a label 200 wide and an arrow 30 wide give an arrow x of
			// -100 and a label x of 15.
			cautionSpritePos.x = -(_cautionLabel.width * HALF_SIZE);
			_cautionSprite.transform.localPosition = cautionSpritePos;

			Vector3 cautionLabelPos = _cautionLabel.transform.localPosition;
			cautionLabelPos.x = _cautionSprite.width * HALF_SIZE;
			_cautionLabel.transform.localPosition = cautionLabelPos;
		}

		/// <summary>
		/// プレゼント用のポップアップに変更
		/// </summary>
		/// <param name="messageId"></param>
		public void SetPresentMessageData(int messageId)
		{
			// localPosition returns a copy, so both positions are edited locally and written back
			// at the end.
			Vector3 titlePos = _titleObj.transform.localPosition;
			Vector3 contentPos = _contentObj.transform.localPosition;

			// プレゼント用.
			if ( messageId == 1 ) {
				titlePos.y = TITLE_CONTENT_POS_PRESENT;
				contentPos.y = TITLE_CONTENT_POS_PRESENT;
				_popupHeight = POPUP_PRESENT_HEIGHT;
				_cautionSprite.gameObject.SetActive(true);
				_cautionLabel.gameObject.SetActive(true);
			}
			// 通常用.
			else {
				titlePos.y = TITLE_POS_NORMAL;
				contentPos.y = CONTENT_POS_NORMAL;
				_popupHeight = POPUP_NORMAL_HEIGHT;
				_cautionSprite.gameObject.SetActive(false);
				_cautionLabel.gameObject.SetActive(false);
			}
			_titleObj.transform.localPosition = titlePos;
			_contentObj.transform.localPosition = contentPos;
		}

		/// <summary>
		/// カードの静的情報をセットする.
		/// </summary>
		/// <param name="cardData">データベースに存在するこのアイドルの情報.</param>
		/// <param name="cardLevel">カードのレベル.</param>
		/// <param name="cardStep">カードのスキルレベル</param>
		private void SetCardIcon(MasterCardData.CardData cardData, int cardLevel, int cardStep)
		{
			// Sets the card id, hides all parts and then builds a plain icon: no protect flag, no
			// ribbon, frame 1, status 0, the level in the status label and the step as an XS star
			// rank.
			_cardIcon.cardId = (int)cardData.id;
			_cardIcon.SetActiveAll( false );

			// アイコンの設定.
			_cardIcon.SetProtectFlag( false );
			_cardIcon.SetTexture(_texture);
			_cardIcon.SetRibbonType( (int)MasterDataDefineLabel.RibbonType.None );
			_cardIcon.SetCardFrame( 1 );
			_cardIcon.SetCardStatus( 0 );
			_cardIcon.SetCircleClear();
			_cardIcon.SetStatusLabel( cardLevel );
			_cardIcon.SetStarRank( cardStep, CardIcon.eCardFrameSize.SIZE_XS );
		}
	}
}
