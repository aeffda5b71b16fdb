using UnityEngine;

namespace Stage
{
	// Party Top Reward PopupDialog
	public class PartyTopRewardPopup : MonoBehaviour {
		/// <summary>
		/// Indexes into the EventAtapon category, reused for the party reward popup as the medley
		/// one does.
		/// </summary>
		private const int INDEX_STR_ITEM				= 49;	// MasterString.Event_Atapon Based
		private const int INDEX_STR_MONEY				= 51;	// MasterString.Event_Atapon Based
		private const int INDEX_STR_JEWEL				= 53;	// MasterString.Event_Atapon Based
		private const int INDEX_STR_FRIEND_POINT		= 55;	// MasterString.Event_Atapon Based
		private const int INDEX_STR_LIVE				= 75;	// MasterString.Event_Atapon Based

		[SerializeField] UILabel	_nextPointLabel;			// 次ポイント数まで表示
		[SerializeField] UITexture	_rewardIcon;				// 報酬アイコン画像
		[SerializeField] UILabel	_nameLabel;					// 名前
		[SerializeField]	protected GameObject	_prefabCardIcon;    // Cardの元
		[SerializeField] UILabel	_nonTextLabel;				// 全て達成した時のテキスト
		[SerializeField] UILabel	_musicNameLabel;			// 楽曲の名前(報酬がライブの時だけ)

		private CardIcon _cardIcon;

		private Texture2D _texture;

		//==============================================================
		public void Init(Texture2D texture)				// 初期化
		{
			// One shared texture is used for every reward type's icon, including the card icon.
			_texture = texture;
			// The card icon is created once per Init; calling Init again adds a second child icon.
			GameObject cardIconObject = NGUITools.AddChild ( _rewardIcon.gameObject, _prefabCardIcon );
			_cardIcon = cardIconObject.GetComponent< CardIcon >();
			_cardIcon.SetActiveAll (false);
		}

		//--------------------------------------------------------------
		public void SetDataPointReward( MasterPartyPointReward.PartyPointReward partyPointReward, int nowPoint)
		{
			// 	報酬ポイントがあったら
			if (partyPointReward != null) {
				//--------表示します
				_nextPointLabel.gameObject.SetActive (true);
				_rewardIcon.gameObject.SetActive (true);
				_nameLabel.gameObject.SetActive (true);
				_nonTextLabel.gameObject.SetActive (false);
				
				// データ取得
				int rewardType = (int)partyPointReward.rewardType;
				int rewardId = (int)partyPointReward.rewardId;
				int rewardValue = (int)partyPointReward.rewardValue;
				int addValue1 = (int)partyPointReward.addValue1;
				int addValue2 = (int)partyPointReward.addValue2;
				
				// NextPointLabel
				int needPoint = (int)partyPointReward.needPoint - nowPoint;
				// Entry 41 of EventAtapon is used inline rather than through a named constant.
				string strNextPoint = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText (MasterString.eCategory.EventAtapon, 41);
				_nextPointLabel.text = string.Format (strNextPoint, needPoint);

				// 初期化
				_rewardIcon.mainTexture = null;
				// Reset before the switch so an earlier card or texture does not leak into a
				// different reward type.
				_cardIcon.SetTexture (null);
				_cardIcon.SetActiveAll (false);
				_nameLabel.gameObject.SetActive (true);
				_musicNameLabel.gameObject.SetActive (false);

				string textName = string.Empty;
				
				// rewardTypeによってそれぞれのセッティングを適応
				switch ((GameDefine.eRewardType)rewardType) 
				{
					case GameDefine.eRewardType.Money:
						//NameLabel
						textName = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, INDEX_STR_MONEY);
						_nameLabel.text = string.Format(textName, rewardValue);
						// pointTexture
						_rewardIcon.mainTexture = _texture;
						break;
					case GameDefine.eRewardType.FriendPoint:
						//NameLabel
						textName = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon , INDEX_STR_FRIEND_POINT );
						_nameLabel.text = string.Format(textName,rewardValue);
						// pointTexture
						_rewardIcon.mainTexture = _texture;
						break;
					case GameDefine.eRewardType.ChargeJewel:
					case GameDefine.eRewardType.FreeJewel:
						//NameLabel
						textName = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon , INDEX_STR_JEWEL);
						_nameLabel.text = string.Format(textName, rewardValue);
						// pointTexture
						_rewardIcon.mainTexture = _texture;
						break;
					case GameDefine.eRewardType.Item:
						//NameLabel
						MasterItemData.ItemData itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary [rewardId];
						textName = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon , INDEX_STR_ITEM );
						string addText = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.GetAddTextData((int)itemData.id);
						// Format arguments are item name, quantity and extra text, in that order.
						_nameLabel.text = string.Format (textName, itemData.name, rewardValue,addText);
						// pointTexture
						_rewardIcon.mainTexture = _texture;
						break;
					case GameDefine.eRewardType.Card:
						// CardData
						MasterCardData.CardData cardData =
							SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(rewardId);
						// CardNameLabel
						_nameLabel.text = cardData.name;
						// CardIcon
						SetCardIcon(cardData, addValue1, addValue2);
						break;
					case GameDefine.eRewardType.RoomItem:
						MasterRoomItem.RoomItem roomItemData = 
							SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromId( rewardId );
						// CardNameLabel
						_nameLabel.text = roomItemData.name;
						// roomItem
						_rewardIcon.mainTexture = _texture;
						break;
					case GameDefine.eRewardType.LiveData:
						// Music名
						MasterLiveData.LiveData liveData = 
							SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[rewardId];
						MasterMusicData.MusicData musicData = 
							SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[(int)liveData.musicDataId];
						// Live rewards show the music name in its own label and hide the normal
						// name label.
						_nameLabel.gameObject.SetActive (false);
						_musicNameLabel.gameObject.SetActive (true);
						_musicNameLabel.text = musicData.GetMusicName();
						// ライブテクスチャ(仮画像)
						_rewardIcon.mainTexture = _texture;
						break;
					// Unknown reward types leave the icon empty and the name label showing its
					// previous text.
					default:
						break;
				}
			} else {
				//--------次の報酬がなかったので...表示非表示を変える

				// 非表示にする
				_nextPointLabel.gameObject.SetActive (false);
				// With no further tier only the completion text is shown.
				_rewardIcon.gameObject.SetActive (false);
				_nameLabel.gameObject.SetActive (false);
				_nonTextLabel.gameObject.SetActive (true);
				_musicNameLabel.gameObject.SetActive (false);
			}
		}
		
		//--------------------------------------------------------------
		//カードアイコンをセットする
		private void SetCardIcon(MasterCardData.CardData cardData, int cardLevel, int cardStep)
		{
			// CardIconの中身全非表示+タッチ不可
			_cardIcon.cardId = cardData.id;
			_cardIcon.SetActiveAll (false);
			_cardIcon.SetProtectFlag (false);
			// カードアイコンテクスチャ設定
			_cardIcon.SetTexture (_texture);
			// リボンを「無し」に設定
			_cardIcon.SetRibbonType ( (int)CardIcon.eRibbonType.OFF );
			// カード枠
			_cardIcon.SetCardFrame ( 1 );
			// カード状態画像
			_cardIcon.SetCardStatus ( CardIcon.eCardStatusType.OFF );
			// 丸クリア
			_cardIcon.SetCircleClear();
			// addValue1 is passed as the card level and addValue2 as the star rank by
			// SetDataPointReward.
			_cardIcon.SetStatusLabel( cardLevel );
			// ランク
			_cardIcon.SetStarRank ( cardStep, CardIcon.eCardFrameSize.SIZE_XS );
		}
	}
}
