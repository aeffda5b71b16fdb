/*
 * Shows one attribute's guest slot. Init, which runs once, picks the frame sprite for the
 * attribute and creates a child card icon under the anchor, hidden. It also routes this icon's
 * press and long-press callbacks to the caller's actions, passing the stored attribute.
 * SetGuestCardIconData later fills the child with card art, a level status and label, and a star
 * rank, then shows it. Init must run first, because SetGuestCardIconData uses the child created
 * there.
 */
using UnityEngine;
using System;

namespace Stage {
	public class ProfileGuestCardIcon : CardIcon {

		#region properties
		[SerializeField]
		private GameObject _prefabCardIcon = null;

		[SerializeField]
		private Transform _pointCardIcon = null;
		/// <summary>
		/// アイドル属性枠
		/// </summary>
		[SerializeField]
		private UISprite _spriteFrame = null;
		/// <summary>
		/// アイドルのアイコン
		/// </summary>
		private CardIcon _guestCardIcon;
		// 初期化前に変更されないように設定
		private GameDefine.eAttributeType _attribute = GameDefine.eAttributeType.Cute;

		/// <summary>
		/// アイドルカードに配置するアイコン画像のファイル名フォーマット
		/// </summary>
		const string CARD_S_SIZE = "Card/{0:000000}/card/card_{0:000000}_s";

		/// <summary>
		/// アイドルカードに配置するframe画像のファイル名
		/// </summary>
		const string FRAME_CUTE = "frame_card_xs_03";
		const string FRAME_COOL = "frame_card_xs_04";
		const string FRAME_PASSION = "frame_card_xs_05";
		const string FRAME_ALL = "frame_card_xs_06";

		/// <summary>
		/// 初期化済みフラグ
		/// </summary>
		private bool _isInit;
		#endregion

		
		#region method
		public void Init(GameDefine.eAttributeType type, Action<GameDefine.eAttributeType> OnClick, Action<GameDefine.eAttributeType> OnLongTap)
		{
			// This guard prevents a second Init from creating another child icon or replacing the
			// click callbacks.
			if (_isInit == true) {
				return;
			}
			_isInit = true;

			this.isAutoBlink = false;
			this._attribute = type;

			// 属性に応じた枠の変更
			switch (type) {
				case GameDefine.eAttributeType.Cute :
				// The default label shares the Cute branch, so any attribute not listed here also
				// gets FRAME_CUTE.
				default:
					this._spriteFrame.spriteName = FRAME_CUTE;
					break;
				case GameDefine.eAttributeType.Cool :
					this._spriteFrame.spriteName = FRAME_COOL;
					break;
				case GameDefine.eAttributeType.Passion :
					this._spriteFrame.spriteName = FRAME_PASSION;
					break;
				case GameDefine.eAttributeType.All :
					this._spriteFrame.spriteName = FRAME_ALL;
					break;
			}

			// CardIconの生成
			GameObject iconObj = GameObject.Instantiate(this._prefabCardIcon);
			this._guestCardIcon = iconObj.GetComponent<CardIcon>();

			// 生成したCardIconの配置
			this._guestCardIcon.gameObject.transform.parent = this._pointCardIcon;
			this._guestCardIcon.gameObject.transform.localScale = Vector3.one;
			this._guestCardIcon.gameObject.transform.localPosition = Vector3.zero;

			// The child stays hidden until SetGuestCardIconData supplies data and activates it.
			this._guestCardIcon.SetActiveAll(false);

			this._zeroPermitFlag = true;

			// The card id, index and serial id given by the base callbacks are ignored; the caller
			// receives only the attribute stored by Init.
			this.CallbackOnCardPress = (int cardId) =>
			{
				OnClick(this._attribute);
			};
			this.CallbackOnPress = (int index, int serialId) => {
				OnLongTap(this._attribute);
			};

		}

		public void SetGuestCardIconData(WorkCardData.CardData cardData)
		{
			this._guestCardIcon.SetCardData(cardData, CARD_S_SIZE);

			// The label is capped at the base maximum level. For example, level 40 with a base max
			// of 40 gives LimitLevel and label 40, while level 25 gives NormalLevel and label 25.
			if (cardData.level >= cardData.GetBaseMaxLevel())
			{
				// レベル上限に達した状態
				this._guestCardIcon.SetCardStatus(CardIcon.eCardStatus.LimitLevel);
				this._guestCardIcon.SetStatusLabel(cardData.GetBaseMaxLevel());
			}
			else
			{
				// カードの通常状態
				this._guestCardIcon.SetCardStatus(CardIcon.eCardStatus.NormalLevel);
				this._guestCardIcon.SetStatusLabel(cardData.level);
			}

			this._guestCardIcon.SetStarRank(cardData, CardIcon.eCardFrameSize.SIZE_XS);
			this._guestCardIcon.SetPositionStarRank();

			this._guestCardIcon.gameObject.SetActive(true);
		}
		#endregion
	}
}
