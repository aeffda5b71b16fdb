/*
 * Drives one item thumbnail. It switches between an empty frame, a loaded item texture and a frame
 * sprite, shows an owned/needed resource count, and relays taps. Clicks and long presses come from
 * the attached MemberItemTexture once SetOnClickCallback or SetOnPressCallback has run. They are
 * forwarded to the public delegates with the stored item id, which SetItemSprite and SetItemId
 * write and both relays read.
 */
using UnityEngine;

namespace Stage{
	/*
	 * アイテムのサムネイルを表すクラス
	 */ 
	public class MemberItemIcon : MonoBehaviour {
		public enum eItemFrameSize
		{
			NONE		= 0,
			SIZE_XS		= 1,
			SIZE_S		= 2,
			SIZE_M		= 3,
			SIZE_L		= 4,
		}

		public enum eItemStatus
		{
			NONE				= 0,
			EVOLUTION_PHOTO		= 1,
			EVOLUTION_ITEM		= 2,
		}

		public delegate void CallbackItemClickFunc(int itemId);
		public CallbackItemClickFunc CallbackItemClick;

		public delegate void CallbackItemOnPressFunc(int itemId);	
		public CallbackItemOnPressFunc CallbackItemOnPress;	

		[SerializeField] GameObject _itemResourceFrame;
		[SerializeField] GameObject _resourceLabel;
		[SerializeField] GameObject _itemEmpty;
		[SerializeField] GameObject _itemIcon;
		[SerializeField] GameObject _spriteFrame;
		[SerializeField] MemberItemTexture _itemTextureScript;

		const string _spritePath = "item_{0:00000}_s";
		/// <summary>
		/// Both count formats take (owned, needed); SetResourceText uses the second one when the
		/// owned count falls short.
		/// </summary>
		const string _resourceText = "[FFFFFF]{0}[-]/{1}";
		const string _resourceLuckText = "[FF3939]{0}[-]/{1}";
		/// <summary>
		/// Resources path used by SetItemSprite; the id is zero-padded to five digits, so 42
		/// becomes Item/item_00042_s.
		/// </summary>
		const string ITEM_SPRITE   = "Item/item_{0:00000}_s";
		/// <summary>
		/// Last id loaded or assigned. It starts at 0, so SetItemSprite(0) on a fresh icon loads
		/// nothing and long-press relays stay silent until the id is positive.
		/// </summary>
		private int _itemId;

		// スプライトにリソース数の表示
		public void SetItemResourceActive(bool flag)
		{
			_itemResourceFrame.SetActive(flag);
		}

		// リソース数の個数表記を変更
		public void SetResourceText(int nowNum, int needNum)
		{
			UITexture itemIcon = _itemIcon.GetComponent<UITexture>();

			// Example: owned 3, needed 5 gives 3/5 in the shortfall format and greys the icon;
			// owned 5, needed 5 counts as enough and stays white.
			if(nowNum >= needNum)	// 所持数 >= 必要数の場合
			{
				UILabel label = _resourceLabel.GetComponent<UILabel>();
				label.text = string.Format(_resourceText, nowNum, needNum);
				itemIcon.color = Color.white;
			}else{
				UILabel label = _resourceLabel.GetComponent<UILabel>();
				label.text = string.Format(_resourceLuckText, nowNum, needNum);
				itemIcon.color = Color.grey;
			}
		}

		// リソースの表記をON/OFF
		public void SetItemStatusActive(int itemStatus)
		{
			// Only NONE and EVOLUTION_ITEM change the frame; EVOLUTION_PHOTO and any other value
			// leave it as it was, yet the icon color is still reset to white below.
			switch(itemStatus)
			{
				case (int)eItemStatus.NONE:
					_itemResourceFrame.SetActive(false);
					break;
				case (int)eItemStatus.EVOLUTION_ITEM:
					_itemResourceFrame.SetActive(true);
					break;
				default:
					break;
			}

			UITexture itemIcon = _itemIcon.GetComponent<UITexture>();
			itemIcon.color = Color.white;
		}

		//アイテムフレームだけになる
		public void SetEmptySprite ()
		{
			_itemEmpty.SetActive(true);
			_itemIcon.SetActive(false);
			_spriteFrame.SetActive(false);
		}

		//アイテムテクスチャを設定
		public void SetItemTexture(Texture2D texture){
			UITexture itemIcon = _itemIcon.GetComponent<UITexture>();
			itemIcon.mainTexture = texture;
			itemIcon.MakePixelPerfect();

			// The pixel-perfect size is adjusted per side by ResourcesManager.calcTextureSize
			// before the widget is resized.
			int width = ResourcesManager.calcTextureSize(itemIcon.width);
			int height = ResourcesManager.calcTextureSize(itemIcon.height);
			itemIcon.SetDimensions(width, height);

			_itemEmpty.SetActive(false);
			_itemIcon.SetActive(true);
			_spriteFrame.SetActive(false);
		}

		//アイテムテクスチャを取得
		public Texture2D GetIconTexture(){
			return (Texture2D)_itemIcon.GetComponent<UITexture>().mainTexture;
		}

		// アイテムスプライトの設定
		public void SetItemSprite(int itemId)
		{
			// Skips the load when the id matches the cached one, so calling SetItemId first with
			// the same id keeps the current texture. Unlike SetItemTexture, this leaves the frame
			// sprite's state untouched.
			if(_itemId != itemId){
				_itemEmpty.SetActive(false);
				_itemIcon.SetActive(true);

				UITexture itemIcon = _itemIcon.GetComponent<UITexture>();
	            Texture2D itemIconTexture = (Texture2D)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(ITEM_SPRITE, itemId), true);
				itemIcon.mainTexture = itemIconTexture;
				itemIcon.MakePixelPerfect();

				int width = ResourcesManager.calcTextureSize(itemIcon.width);
				int height = ResourcesManager.calcTextureSize(itemIcon.height);
				itemIcon.SetDimensions(width, height);
				_itemId = itemId;
			}
		}

		// アイテムフレームのON／OFF
		public void SetItemFrame(bool flag){
			_spriteFrame.SetActive(flag);
		}

		// ItemTextureのコールバックメソッドを登録する処理
		public void SetOnClickCallback()
		{
			_itemTextureScript.CallbackOnClick = CallbackItemClickFromTexture;
		}

		// ItemTextureのコールバックメソッドを登録する処理
		public void SetOnPressCallback()
		{
			_itemTextureScript.CallbackOnPress = CallbackItemPressFromTexture;
		}

		// アイテムIDを格納する
		public void SetItemId(int itemId)
		{
			_itemId = itemId;
		}

		// 押されたアイテムのIDを呼び出し元に送る
		public void CallbackItemClickFromTexture()
		{
			if(CallbackItemClick != null)
			{
				CallbackItemClick(_itemId);
			}
		}

		// アイテムが長押しされたことを呼び出し元に送る
		public void CallbackItemPressFromTexture()
		{
			// Long presses are reported only for positive ids, while clicks are reported for any
			// id.
			if(CallbackItemOnPress != null && _itemId > 0)
			{
				CallbackItemOnPress(_itemId);
			}
		}

		/// <summary>
		/// アイテムアイコンの状態 (eItemStatus)
		/// </summary>
		public static class WorkType
		{
			/// <summary>
			/// Both nested constants equal EVOLUTION_ITEM, so passing either one to
			/// SetItemStatusActive shows the resource frame.
			/// </summary>
			public const int Evolution = (int)eItemStatus.EVOLUTION_ITEM;
		}

		/// <summary>
		/// アイテムアイコンの状態 (eItemStatus)
		/// </summary>
		public static class PsrType
		{
			public const int PassivSkillItemLevel = (int)eItemStatus.EVOLUTION_ITEM;
		}
	}
}
