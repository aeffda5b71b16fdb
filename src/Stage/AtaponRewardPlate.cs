/*
 * Fills one reward row of a list: Init creates a card icon under the thumbnail and stores the
 * parent list, and one of three SetData methods then copies a reward record's type, id, value and
 * two extra values into SetRewardInfo. SetRewardInfo picks the label text and icon by reward type
 * and then sizes the name label to its line count. The reward type is kept in a field so that a
 * later tap on the icon can be routed back to the parent list by CallBackOnPressIcon. Init must
 * run before any SetData call, because each of them uses _cardIcon and _ataponRewardList.
 */
using UnityEngine;

namespace Stage{
	/// <summary>
	/// あたぽんのプレゼントリスト
	/// </summary>
	public class AtaponRewardPlate:MonoBehaviour
	{
		//プレハブにアクセスするためのパス
		private const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";
		/// <summary>
		/// Both {0} slots take the same id padded to six digits, so id 42 becomes
		/// "Room/Icon/000042/room_item_000042_s"; ITEM_ASSET_PATH pads to five digits instead, so
		/// id 123 becomes "Item/item_00123_s".
		/// </summary>
		private const string ROOMITEM_ASSET_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";
		private const string MONEY_ICON_S_PATH = "Item/item_90001_s";
		private const string JEWEL_ICON_S_PATH = "Item/item_90021_s";
		private const string FRIEND_POINT_S_ICON_PATH = "Item/item_90011_s";
		private const string EMBLEM_ICON_S_PATH = "Item/item_00007_s";

		//プレート
		[SerializeField] protected GameObject _pointLabelParent;				//ポイント数
		[SerializeField] protected UILabel _pointLabel;							//ポイント数
		[SerializeField] protected UILabel _rankLabel;							//ランキング
		[SerializeField] private UITexture _thumbIcon;							//サムネイル
		[SerializeField] private UILabel _nameLabel;							//プレゼント名
		[SerializeField] private UILabel _musicNameLabel;						//楽曲の名前ラベル
		[SerializeField] protected GameObject _getIcon;							//取得済み
		[SerializeField] protected GameObject _prefabCardIcon;					//アイドルのアイコン
		[SerializeField] private GameObject _lineObject;						//ラインオブジェクト
		/// <summary>
		/// ラインオブジェクト
		/// </summary>
		public GameObject lineObject{
			get{ return _lineObject; }
		}

		private CardIcon _cardIcon;												//生成したカードアイコン
		private AtaponRewardList _ataponRewardList;								//親リスト
		/// <summary>
		/// Set by each SetRewardInfo call and read later by CallBackOnPressIcon, so a tap is
		/// handled by the type most recently shown in this row.
		/// </summary>
		private GameDefine.eRewardType rewardType;								//報酬タイプ

		protected const int STRING_INDEX_RANKRANGE = 35;						//順位範囲表示
		private const int MASTER_STRING_INDEX_STAR_RANK_STR = 70;
		private const int MASTER_STRING_INDEX_ITEM_STR = 71;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init( AtaponRewardList ataponRewardList ){
			// Kept for texture lookups and tap forwarding, so it must be set before any SetData
			// call.
			_ataponRewardList = ataponRewardList;

			//カードアイコンを生成
			GameObject obj = NGUITools.AddChild(_thumbIcon.gameObject, _prefabCardIcon);
			_cardIcon = obj.GetComponent<CardIcon>();
			_cardIcon.CallbackOnPress = CallBackOnPressIcon;
			// The icon starts with all its parts hidden, and SetRewardInfo or SetCardIcon turns on
			// only what each reward type needs.
			_cardIcon.SetActiveAll (false);
		}

		/// <summary>
		/// 必要ポイント数によるプレゼント情報をセットする
		/// </summary>
		public void SetDataPointReward( int index, MasterAtaponPointReward.AtaponPointReward ataponPointReward, int eventPoint ){
			// A point reward is the only kind that shows its required point count.
			_pointLabelParent.SetActive(true);
			_pointLabel.text = ataponPointReward.needPoint.ToString();
			_rankLabel.gameObject.SetActive (false);
			int rewardType = ataponPointReward.rewardType;
			int rewardId = ataponPointReward.rewardId;
			int rewardValue = ataponPointReward.rewardValue;
			int addValue1 = ataponPointReward.addValue1;
			int addValue2 = ataponPointReward.addValue2;

			SetRewardInfo( index, rewardType, rewardId, rewardValue, addValue1, addValue2 );

			//取得済みかどうか
			if (eventPoint >= ataponPointReward.needPoint) {
				_getIcon.SetActive( true );
			} else {
				_getIcon.SetActive( false );
			}
		}

		/// <summary>
		/// ランキングによるプレゼントをセットする
		/// </summary>
		public void SetDataPointRankReward( int index, MasterAtaponPointRankReward.AtaponPointRankReward ataponPointRankReward){
			_pointLabelParent.SetActive(false);
			_rankLabel.gameObject.SetActive (false);
			int rewardType = ataponPointRankReward.rewardType;
			int rewardId = ataponPointRankReward.rewardId;
			int rewardValue = ataponPointRankReward.rewardValue;
			int addValue1 = ataponPointRankReward.addValue1;
			int addValue2 = ataponPointRankReward.addValue2;
			
			// Rank rewards never show the earned mark, whatever the player's standing.
			SetRewardInfo( index, rewardType, rewardId, rewardValue, addValue1, addValue2 );
			_getIcon.SetActive(false);
		}

		/// <summary>
		/// スコアによるプレゼントをセットする
		/// </summary>
		public void SetDataScoreRankReward( int index, MasterAtaponScoreRankReward.AtaponScoreRankReward ataponScoreRankReward){
			_pointLabelParent.SetActive(false);
			_rankLabel.gameObject.SetActive (false);
			int rewardType = ataponScoreRankReward.rewardType;
			int rewardId = ataponScoreRankReward.rewardId;
			int rewardValue = ataponScoreRankReward.rewardValue;
			int addValue1 = ataponScoreRankReward.addValue1;
			int addValue2 = ataponScoreRankReward.addValue2;
			
			SetRewardInfo( index, rewardType, rewardId, rewardValue, addValue1, addValue2 );
			_getIcon.SetActive(false);
		}

		/// <summary>
		/// 報酬情報をセットする
		/// </summary>
		protected void SetRewardInfo( int index, int type, int id, int value, int addValue1, int addValue2 ){
			// The row is reset first because rows can be filled again with a different type;
			// LiveData is the only case that sets the thumbnail texture itself and hides the card
			// icon.
			_thumbIcon.mainTexture = null;
			_cardIcon.gameObject.SetActive (true);
			_cardIcon.SetActiveAll (false);
			_nameLabel.gameObject.SetActive (true);
			_musicNameLabel.gameObject.SetActive (false);

			rewardType = (GameDefine.eRewardType)type;

			MasterDataManager master = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterString masterStringData = master.masterString;
			
			switch( rewardType ){
				case GameDefine.eRewardType.Money:
					string moneyText = master.GetStaticText( StaticText.TextId.Present0036);
					_nameLabel.text = string.Format( moneyText, value );
					_cardIcon.SetTexture( _ataponRewardList.GetTexture( MONEY_ICON_S_PATH ) );	
					_cardIcon.SetPushEnable( false );
					break;
				case GameDefine.eRewardType.FriendPoint:
					string friendText = master.GetStaticText( StaticText.TextId.Present0037);
					_nameLabel.text = string.Format( friendText, value );
					_cardIcon.SetTexture( _ataponRewardList.GetTexture( FRIEND_POINT_S_ICON_PATH) );
					_cardIcon.SetPushEnable( false );
					break;
				case GameDefine.eRewardType.ChargeJewel:
				case GameDefine.eRewardType.FreeJewel:
					string jewelText = master.GetStaticText( StaticText.TextId.Present0038 );
					_nameLabel.text = string.Format( jewelText, value );
					_cardIcon.SetTexture( _ataponRewardList.GetTexture( JEWEL_ICON_S_PATH ));
					_cardIcon.SetPushEnable( false );
					break;
				case GameDefine.eRewardType.Item:
					MasterItemData masterItem = master.masterItemData;
					string itemText = masterStringData.GetText( MasterString.eCategory.EventAtapon, MASTER_STRING_INDEX_ITEM_STR );
					// Format slots are the item name, the quantity and the extra text that
					// masterItem holds for this id.
					_nameLabel.text = string.Format( itemText, masterItem.dictionary[id].name, value, masterItem.GetAddTextData( id ));
					_cardIcon.SetTexture( _ataponRewardList.GetTexture( string.Format( ITEM_ASSET_PATH, id) ));
					_cardIcon.SetPushEnable( false );
					break;
				case GameDefine.eRewardType.Card:
					MasterCardData.CardData cardData = master.masterCardData.GetData (id);
					_nameLabel.text = cardData.name;
					// addValue1 is shown on the icon's status label as the level and addValue2 is
					// its star step.
					SetCardIcon(cardData, addValue1, addValue2);
					string starText = masterStringData.GetText( MasterString.eCategory.EventAtapon, MASTER_STRING_INDEX_STAR_RANK_STR );
					// The displayed rank is the star lesson type's minimum rank plus addValue2;
					// with minRank 1 and addValue2 2 the label shows rank 3.
					int currentRank = ( int )master.masterStarLessonType.dictionary[ ( int )cardData.starLessonType ].minRank + addValue2;
					_nameLabel.text += string.Format( starText, currentRank );
					_cardIcon.SetPushEnable( true );
					// The row index travels as serialId and comes back through the tap callback,
					// which lets the list find which reward was pressed.
					_cardIcon.serialId = index;
					break;
				case GameDefine.eRewardType.RoomItem:
					MasterRoomItem.RoomItem roomItemData = master.masterRoomItem.GetDataFromId(id);
					_nameLabel.text = roomItemData.name;
					_cardIcon.SetTexture( _ataponRewardList.GetTexture( string.Format( ROOMITEM_ASSET_PATH, id ) ) );
					_cardIcon.SetPushEnable( true );
					_cardIcon.serialId = index;
					break;
				case GameDefine.eRewardType.LiveData:	//LIVE楽曲
					_nameLabel.gameObject.SetActive (false);
					MasterLiveData.LiveData LiveData = master.masterLiveData.dictionary [id];
					MasterMusicData.MusicData MusicData = master.masterMusicData.dictionary[LiveData.musicDataId];
					_musicNameLabel.gameObject.SetActive (true);
					_musicNameLabel.text = MusicData.GetMusicName ();
					_cardIcon.gameObject.SetActive (false);
					_thumbIcon.mainTexture = _ataponRewardList.GetTexture( StageUtil.GetRewardIconTexturePath( (int)rewardType, id, 0, false ) );
					_cardIcon.SetPushEnable( false );
					break;
				case GameDefine.eRewardType.Emblem:
				case GameDefine.eRewardType.EmblemRanking:
					string emblemText = master.GetStaticText( StaticText.TextId.Present0054 );
					MasterEmblem masterEmblem =  master.masterEmblem;
					// A missing emblem id gives an empty name rather than a lookup on an absent
					// key, while the generic emblem icon is still shown.
					if( masterEmblem.dictionary.ContainsKey( id ) ){
						MasterEmblem.Emblem emblemData = master.masterEmblem.dictionary[ id ];
						_nameLabel.text = string.Format (emblemText, emblemData.name);
					}else{
						_nameLabel.text = string.Empty;
					}
					_cardIcon.SetTexture( _ataponRewardList.GetTexture( EMBLEM_ICON_S_PATH ) );
					_cardIcon.SetPushEnable( false );
					break;
				default:
					break;
			}
			// Label height is the font size times the number of lines, so with fontSize 20 a
			// two-line name gets height 40.
			var nameSplitArray = _nameLabel.text.Split('\n');
			int lineCount = nameSplitArray.Length;
			_nameLabel.height = _nameLabel.fontSize * lineCount;
		}

		/// <summary>
		/// アイコンをタップした時のコールバック
		/// </summary>
		private void CallBackOnPressIcon( int cardIndex, int serialId){

			// The branch follows the stored type, not the tapped icon; only Card and RoomItem open
			// anything, and both pass serialId on to the parent list.
			switch( rewardType ){
				#region ==================無視するタイプ
				case GameDefine.eRewardType.Money:
				case GameDefine.eRewardType.FriendPoint:
				case GameDefine.eRewardType.ChargeJewel:
				case GameDefine.eRewardType.FreeJewel:
				case GameDefine.eRewardType.Item:
				case GameDefine.eRewardType.LiveData:
					break;
					#endregion

				#region ==================ポップアップを開くタイプ
				case GameDefine.eRewardType.Card:
					_ataponRewardList.OnPressIdleIcon( serialId );
					break;
				case GameDefine.eRewardType.RoomItem:
					_ataponRewardList.OnPressRoomItemIcon( serialId );
					break;
				#endregion
				default:
					break;
			}
		}

		/// <summary>
		/// アイドルカードのセット
		/// </summary>
		private void SetCardIcon ( MasterCardData.CardData cardData, int cardLevel, int cardStep ){
			_cardIcon.cardId = cardData.id;
			_cardIcon.SetActiveAll ( false );
			_cardIcon.SetProtectFlag (false);
			// The path has one {0} slot used twice, so the card id fills the folder name and the
			// file name, each padded to six digits.
			_cardIcon.SetMasterCardData( cardData, "Card/{0:000000}/card/card_{0:000000}_s" );
			_cardIcon.SetRibbonType (0);
			_cardIcon.SetCardFrame (1);
			_cardIcon.SetCardStatus (0);
			_cardIcon.SetCircleClear ();
			_cardIcon.SetStatusLabel (cardLevel);
			_cardIcon.SetStarRank (cardStep, CardIcon.eCardFrameSize.SIZE_XS);
		}
	}
}
