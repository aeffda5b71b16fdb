/*
 * Shows a warning popup explaining why an item cannot be sold, as a restricted item, as part of a
 * saved room set, or both. Init builds the message from master static texts: one or both reason
 * texts, then a common suffix. It also repositions the layout objects from per-type tables.
 * SetRoomItemData stores only the item ID, and GetPopupHeight gives the caller the popup height
 * that matches the chosen type.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ルーム売却注意ポップアップのコンポーネント
	/// </summary>
	public class RoomPopupSellWarning : MonoBehaviour
	{
		/// <summary>
		/// Values serve as indexes 0 to 2 into the three layout arrays below, so their order has to
		/// match the array entries.
		/// </summary>
		public enum ePopupType
		{
			LIMITED,// 指定外アイテムを売却しようとする時
			MY_SET,// ルームセットで使用しているアイテムを売却しようとする時
			ALL,// 上記を同時に売却しようとする時

		}

		private int _roomItemId;                 // ルームアイテムID
		private int _sellNumber;                 // 売却数

		[SerializeField]
		private GameObject _objectTop;		// レイアウト変更用
		[SerializeField]
		private GameObject _objectCenter;		// レイアウト変更用
		[SerializeField]
		private UILabel _labelSubText;           // サブテキスト
		[SerializeField]
		private UILabel _labelTitle;             // タイトルテキスト
		[SerializeField]
		private UISprite _spriteWarning;         // 警告の!{黄色}
		[SerializeField]
		private UISprite _spriteWarning2;         // 警告の!{赤色}

		/// <summary>
		/// ALL needs room for two reasons and the red icon: height 348 instead of 320, with top,
		/// center and icon moved up; MY_SET differs from LIMITED only by the icon x of -208.
		/// </summary>
		private readonly float[] POPUP_HEIGHT_SELL_WARNING = new float[3] { 320f, 320f, 348f };
		private readonly float[] POPUP_TOP_POS = new float[3]{ 124f, 124f, 140f };
		private readonly float[] POPUP_CENTER_POS = new float[3]{ 24f, 24f, 30f };
		private readonly Vector2[] POPUP_ICON_POS = new Vector2[3]{ new Vector2(-192f,18f), new Vector2(-208f,18f), new Vector2(-192f,32f) };

		#region プロパティ

		/// <summary>
		/// ルームアイテムIDのアクセサメソッド
		/// </summary>
		public int roomItemId
		{
			get { return _roomItemId; }
			set { _roomItemId = value; }
		}

		public int sellNumber // 売却数
		{
			get { return _sellNumber; }
		}

		#endregion

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(ePopupType type)
		{
			_labelTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0035); // 確認
			switch(type){
			case ePopupType.LIMITED:
				_labelSubText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0086); 		// 指定アイテム
				_spriteWarning2.gameObject.SetActive(false);
				break;
			case ePopupType.MY_SET:
				_labelSubText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0212);	// ルームセット
				_spriteWarning2.gameObject.SetActive(false);
				break;
			case ePopupType.ALL:
				_labelSubText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0086); 		// 指定アイテム
				_labelSubText.text += SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0212);		// ルームセット
				// Only ALL shows the red warning sprite; the other types hide it.
				_spriteWarning2.gameObject.SetActive(true);
				break;
			}
			// The shared suffix is appended for every type, after the one or two reason texts set
			// above.
			_labelSubText.text += SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0213); // のため売却できません。
			//　座標ずらし
			Vector3 pos = _objectTop.transform.localPosition;
			pos.y = POPUP_TOP_POS[(int)type];
			_objectTop.transform.localPosition = pos;
			pos = _objectCenter.transform.localPosition;
			pos.y = POPUP_CENTER_POS[(int)type];
			_objectCenter.transform.localPosition = pos;
			_spriteWarning.gameObject.transform.localPosition = POPUP_ICON_POS[(int)type];

		}

		/// <summary>
		/// ポップアップの詳細情報を設定
		/// </summary>
		public void SetRoomItemData(object[] paramerters)
		{
			// Only the item ID is read from the parameters; the count is always reset to 1.
			_sellNumber = 1;
			_roomItemId = (int)paramerters[0];
		}

		/// <summary>
		/// ルームセットポップアップの高さを返す
		/// </summary>
		public float GetPopupHeight(ePopupType type)
		{
			// For example, ALL returns 348f and the other two types return 320f.
			return POPUP_HEIGHT_SELL_WARNING[(int)type];
		}
	}
}
