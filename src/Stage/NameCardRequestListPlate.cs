/*
 * One row in the name-card exchange request list. Init stores the owning panel, creates a card
 * icon child and sets the fixed title and button texts. SetData then fills the row per request
 * with the card image, user name and request time. The three button handlers pass the stored
 * request data back to the panel, and they do nothing if no panel was given.
 */
using UnityEngine;

namespace Stage {
	/// <summary>
	/// ネームカード交換：依頼一覧Plate
	/// </summary>
	public class NameCardRequestListPlate : MonoBehaviour {

		[SerializeField]
		private GameObject _parentCardIcon = null;

		[SerializeField]
		private GameObject _prefabCardIcon = null;

		[SerializeField]
		private UILabel _userNameLabel = null;

		[SerializeField]
		private UILabel _requestTimeTitleLabel = null;

		[SerializeField]
		private UILabel _requestTimeLabel = null;

		[SerializeField]
		private UILabel _confirmButtonlabel = null;

		[SerializeField]
		private UILabel _turnDownButtonlabel = null;

		[SerializeField]
		private UILabel _exchangeButtonlabel = null;
		MasterDataManager _masterDataManager;
		CardIcon _cardIcon = null;

		/// <summary>
		/// ネームカード画面のインスタンス
		/// </summary>
		private NameCardRequestPanel _nameCardRequetPanel = null;

		/// <summary>
		/// Set by SetData. The button handlers pass it to the panel, so before SetData runs they
		/// pass null.
		/// </summary>
		private TempData.NameCardListTempData _infoData = null;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(NameCardRequestPanel panel) {
			_nameCardRequetPanel = panel;

			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			GameObject o = NGUITools.AddChild(_parentCardIcon, _prefabCardIcon);
			_cardIcon = o.GetComponent<CardIcon>();
			_cardIcon.SetActiveAll(false);

			// 固定テキストの設定
			SetStaticText();
		}


		/// <summary>
		/// 初期化（個人データ切り替え）
		/// </summary>
		/// <param name="index">リスト番号</param>
		/// <param name="infoData">依頼データ</param>
		public void SetData(int index, TempData.NameCardListTempData infoData)
		{
			// If the card is not found, the icon keeps its previous contents, but the name and
			// time below are still updated.
			MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.Get((int)infoData._cardId);
			if (cardData != null)
			{
				_cardIcon.SetMasterCardData(cardData, "Card/{0:000000}/card/card_{0:000000}_s");
				// The row's list index is stored on the icon.
				_cardIcon.serialId = index;
			}

			// 送られてきたデータから，表示するプレイヤー情報を決める
			_infoData = infoData;
			// プレイヤー表示
			SetUserData();

		}
		// 上部固定テキストの設定
		private void SetStaticText() {

			// ネームカード上部テキストの取得
			_requestTimeTitleLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0097);

			// ネームカードボタンテキストの取得
			_confirmButtonlabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0123);
			_turnDownButtonlabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0095);
			_exchangeButtonlabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0096);
		}

		// プレイヤー名と依頼日時の表示
		private void SetUserData() {
			// Null data leaves the previously shown name and time in place.
			if(_infoData == null) {
				return;
			}

			// The stored request time is cast to long and formatted by TimeUtil.ToUserTimeJapan.
			string requestTime = TimeUtil.ToUserTimeJapan((long)_infoData._exchangeRequestTime);
			_userNameLabel.text = (string)_infoData._name;
			_requestTimeLabel.text = requestTime;
		}

		public void CofirmButtonData() {
			if( _nameCardRequetPanel == null ) {
				return;
			}
			// Passes the request data held by this row, as set by the last SetData call.
			_nameCardRequetPanel.OnClickConfirmButton( _infoData );
		}

		public void TurnDownButtonData() {
			if( _nameCardRequetPanel == null ) {
				return;
			}
			_nameCardRequetPanel.OnClickDenyButton( _infoData );
		}

		public void ExchangeButtonData() {
			if( _nameCardRequetPanel == null ) {
				return;
			}
			_nameCardRequetPanel.OnClickExchangeButton( _infoData );
		}

	}
}
