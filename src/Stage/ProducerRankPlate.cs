/*
 * Fills one row of the producer rank list from a master rank entry; ProducerRank.SetPlateData
 * calls it for each row. It shows the rank icon and name and the fans the rank requires. It shows
 * an acquired label when the player's fan count reaches that requirement. The reward text is built
 * from up to two reward slots through CreateRewardText, which formats each reward by its type.
 */
using UnityEngine;

namespace Stage
{
    public class ProducerRankPlate : MonoBehaviour
    {
		//------- 定数 -------
		// プロデューサーランク画像
		protected const string USER_RANK_ICON = "icon_user_rank_{0:00}_01";

		// --------------------------------------------

        //------- パラメータ -------
		// プロデューサーランク画像
		[SerializeField]
		private UISprite _userRankIcon;
		// プロデューサーランク名テキスト
		[SerializeField]
		private UILabel _labelUserRank;
		// ランク報酬テキスト
		[SerializeField]
		private UILabel _labelReward;
		// 必要ファン数テキスト
		[SerializeField]
		private UILabel _labelNeedFanNum;
		// 獲得済み ラベル
		[SerializeField]
		private UILabel _labelDoneGet;

		/// <summary>
		/// ランク内容セット
		/// </summary>
        public void SetRankData( MasterUserRank.UserRank _userRank )
        {
			// プロデューサーランク画像
			NGUISurpport.ChangeSprite(_userRankIcon, string.Format(USER_RANK_ICON, _userRank.id), false);
			// プロデューサーランク名
			_labelUserRank.text 				= _userRank.name;
			// The player's current fan count is read from the shared work data, so the acquired
			// state is decided at the moment each row is filled.
			WorkUserData.UserData	userData	= SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

			// 必要ファン人数 テキスト
			_labelDoneGet.gameObject.SetActive( false );
			// A condition of 0 or less shows the static text instead of a number, and such a rank
			// is never marked as acquired.
			if ( _userRank.condition > 0 )
			{
				_labelNeedFanNum.text 			= SingletonMonoBehaviour<WorkDataManager>.instance.charaData.CreateFanCountString(_userRank.condition);
				// 獲得済み 表示
				if ( userData.fan >= _userRank.condition )
				{
					_labelDoneGet.gameObject.SetActive( true );
				}
			}
			else
			{
				_labelNeedFanNum.text			= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0064);
			}
			
			// 報酬表示
			string rewardText					= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0064);
			// The second reward is appended only when the first exists; two rewards are joined
			// with "、". With no first reward, the static text is kept.
			if ( _userRank.rewardType1 > 0 )
			{
				rewardText						= CreateRewardText( _userRank.rewardType1, _userRank.rewardId1, _userRank.rewardValue1 );
				if ( _userRank.rewardType2 > 0 )
				{
					rewardText					+= "、" + CreateRewardText( _userRank.rewardType2, _userRank.rewardId2, _userRank.rewardValue2 );
				}
			}
			_labelReward.text					= rewardText;
        }

		//============================================
		// 汎用関数
		/// <summary>
		/// 表示文言作成処理
		/// </summary>
		string CreateRewardText( int type, int id, int num )
		{
			// Each amount is formatted with "#,0" digit grouping and wrapped in the label's color
			// tags, so 12000 shows as 12,000.
			switch( (GameDefine.eRewardType)type )
			{
				// マニー
				case GameDefine.eRewardType.Money:
				{
					string textStr		= "[c][d33d98]{0:#,0}[-][/c]マニー";
					return string.Format( textStr, num );
				}
				// 友情PT
				case GameDefine.eRewardType.FriendPoint:
				{
					string textStr		= "[c][d33d98]{0:#,0}[-][/c]友情ポイント";
					return string.Format( textStr, num );
				}
				// スタージュエル
				case GameDefine.eRewardType.FreeJewel:
				{
					string textStr		= "スタージュエル×[c][d33d98]{0:#,0}[-][/c]個";
					return string.Format( textStr, num );
				}
				// アイテム一覧
				case GameDefine.eRewardType.Item:
				{
					MasterItemData.ItemData	itemData;
					// An item id that is not in the item master gives "-" instead of a name.
					if ( SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary.TryGetValue( id, out itemData ) )
					{
						string textStr		= "{0}×[c][d33d98]{1:#,0}[-][/c]個";
						return string.Format( textStr, itemData.name, num );
					}
					else
					{
						return "-";
					}
				}
				// カード
				case GameDefine.eRewardType.Card:
				{
					MasterCardData.CardData		cardData	= SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData( id );
					if ( cardData != null )
					{
						string cardName	= cardData.name;
						// Cards and room items show the count only when it is above 1; a single
						// reward shows only its name.
						if ( num > 1 )
						{
							return cardName + "×[c][d33d98]" + num.ToString("#,0") + "[-][/c]枚";
						}
						return cardName;
					}
					else
					{
						return "-";
					}
				}
				// ルームアイテム
				case GameDefine.eRewardType.RoomItem:
				{	
					MasterRoomItem.RoomItem	roomItem				= SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromId( id );
					if ( roomItem != null )
					{
						string roomItemName	= roomItem.name;
						if ( num > 1 )
						{
							return roomItemName + "×[c][d33d98]" + num.ToString("#,0") + "[-][/c]個";
						}
						return roomItemName;
					}
					else
					{
						return "-";
					}
				}
				// ライブ
				case GameDefine.eRewardType.LiveData:
				{
					// For a live reward, the live entry leads to its music entry, and the music
					// name is shown.
					MasterLiveData.LiveData	liveData				= SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[ id ];
					MasterMusicData.MusicData	musicData			= SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[ (int)liveData.musicDataId ];

					if ( musicData != null )
					{
						return musicData.name;
					}
					else
					{
						return "-";
					}
				}
				// ここにくることはないけどワーニング対策
				default:
				{
					break;
				}
			}
			// Reward types not listed above produce an empty string, so they add no text to the
			// label.
			return string.Empty;
		}
    }   
}
