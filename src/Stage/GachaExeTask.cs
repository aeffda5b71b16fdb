/*
 * Runs a gacha draw and applies the response to the in-memory player state. SetParameter packs the
 * draw request. Parse walks every top-level key of the response data and hands it to currency,
 * present, ticket, item, result, card or panel-mission handling. Array entries are round-tripped
 * through JSON into small private classes whose WriteWork writes them into WorkDataManager and
 * TempData. The gacha result handling also leaves a message id in the gacha selection temp data.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Stage
{
	public class GachaExeTask : BaseTask
	{
		public GachaExeTask()
		{
			this.type = ApiType.Type.GachaExe;
		}
		
		/// <summary>
		/// Packs the draw request; the values go out as given, with no checks against local data
		/// here.
		/// </summary>
		public void SetParameter( int gachaId, int number, int drawType, int ownNum, int sourceId )
		{
            GachaExeTaskParam param;
	
			param = new GachaExeTaskParam();
			param.gacha_id = gachaId;
			param.number = number;
			param.draw_type = drawType;
			param.own_num = ownNum;
			param.load_source_gacha_id = sourceId;
			
			this.Params = param;
		}
		
		override protected int Parse()
		{
			int ret = base.Parse();
			if ( ret != (int)GameDefine.RESULT_API_PARSE.OK ) return ret;
			
			WorkDataManager wkMgr = SingletonMonoBehaviour<WorkDataManager>.instance;
			WorkUserData.UserData wkUserData = wkMgr.userData.userData;
			JsonData data = this.ResponseData[ "data" ];
	
			ICollection<string> keys = data.Keys;
			
			TempData.GachaSelectTempData selectTemp = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
			
			// Reset first so that a response without gacha_result leaves 0; otherwise it ends up
			// holding the WriteWork value of the last result entry.
			selectTemp.messageId = 0;
			
			// Each key is tested against the branches in order and only the first match runs;
			// free_jewel must stay above jewel because the string free_jewel also contains jewel,
			// and keys matching no branch are ignored.
			foreach( string key in keys ) {

				//パラメータの格納
				if( key.Contains( "after_friend_pt" ) )			//ゲーム内の友く用通貨
				{
					wkUserData.friendPoint = data[ "after_friend_pt" ].ToInt();
				}
				else if( key.Contains( "free_jewel" ) ) //無料宝石

				{
					wkUserData.jewelFree = data[ "free_jewel" ].ToInt();
					// The jewel display refresh is skipped when no SceneManager instance exists.
					if ( !SingletonMonoBehaviour<SceneManager>.IsInstanceEmpty() ) {
						SingletonMonoBehaviour<SceneManager>.instance.UpdateDispJewel();
					}
				}
				else if( key.Contains( "jewel" ) )		//有料宝石
				{
					wkUserData.jewelPurchase = data[ "jewel" ].ToInt();
					if ( !SingletonMonoBehaviour<SceneManager>.IsInstanceEmpty() ) {
						SingletonMonoBehaviour<SceneManager>.instance.UpdateDispJewel();
					}
				}
				else if( key.Contains( "present_count" ) )			//プレゼント数
				{
					int num = data[ "present_count" ].ToInt();
					wkMgr.presentData.AddPresentNumber( num );
				}
				else if( key.Contains( "after_ticket" ) )			//ガチャ回したからチケット減らす
				{
	
					JsonData after_ticket = data[ "after_ticket" ];
					int itemId = after_ticket[ "item_id" ].ToInt();
					int number = after_ticket[ "number" ].ToInt();
					
					// The ticket count is overwritten with the remaining number, then an entry
					// left at zero or below is removed so an exhausted ticket no longer sits in
					// the item dictionary.
					wkMgr.itemData.Set( itemId, number );
					
					if (number < 1)
					{
						WorkItemData itemData = wkMgr.itemData;
						if (itemData.dictionary.ContainsKey(itemId) == true)
						{
							itemData.dictionary.Remove(itemId);
						}
					}
				}
				else if( key.Equals( "item_list" ) )			//チケットとか受け取る
				{
					JsonData itemListArray = data[ "item_list" ];
					for( int i=0; i < itemListArray.Count; i++ )
					{
						JsonData itemListData = itemListArray[ i ];
						
						// Each entry is serialized back to JSON and mapped onto the private class
						// by matching field names; fields missing from the entry keep their
						// defaults.
						JsonItemListObj listObj = JsonMapper.ToObject<JsonItemListObj>(JsonMapper.ToJson(itemListData));
						listObj.WriteWork();
					}
				}
				else if( key.Contains( "gacha_result" ) )			//もうガチャ結果
				{
					JsonData resultArray = data[ "gacha_result" ];
					// The result list is cleared before filling so it holds only this draw's
					// rewards.
					SingletonMonoBehaviour<TempData>.instance.gachaTemp.Clear();
					for( int i=0; i < resultArray.Count; i++ )
					{
						JsonData resultData = resultArray[ i ];
						JsonGachaResultObj resultObj = JsonMapper.ToObject<JsonGachaResultObj>(JsonMapper.ToJson(resultData));
						// Overwritten per entry: with results [card with is_present 0, item with
						// is_present 1] messageId ends as 2.
						selectTemp.messageId = resultObj.WriteWork();
					}
				}
				else if( key.Contains( "card_list" ) )			//ガチャで当たったカード
				{
					JsonData cardListArray = data[ "card_list" ];
					for( int i=0; i < cardListArray.Count; i++ )
					{
						JsonData cardListData = cardListArray[ i ];
						JsonCardListObj cardListObj = JsonMapper.ToObject<JsonCardListObj>(JsonMapper.ToJson(cardListData));
						cardListObj.WriteWork();
					}
				}
				else if( key.Contains( "story_list" ) )
				{
				}
				else if( key.Contains( "panel_mission" ) )
				{
					JsonData panelMissionArray = data[ "panel_mission" ];
					for( int i=0; i < panelMissionArray.Count; i++ )
					{
						JsonData panelMissionData = panelMissionArray[ i ];
						JsonPanelMissionObj panelMissionObj = JsonMapper.ToObject<JsonPanelMissionObj>(JsonMapper.ToJson(panelMissionData));
						panelMissionObj.WriteWork();
					}
				}
			}
			
			return ret;
		}
		
		/// <summary>
		/// Base for the response entry classes: WriteWork writes one entry into work data, and its
		/// return value is used only by the gacha_result handling.
		/// </summary>
		private abstract class JsonToWriteWork
		{
			public abstract int WriteWork();
			
			protected void PrintMember( object obj )
			{
			}
		}
		
		
		
		private class JsonItemListObj : JsonToWriteWork
		{
			public int item_id;
			public int number;
			public int is_present;			//広場に飛ぶかどうか
			
			public override int WriteWork()			//チケットとか受け取る
			{
				PrintMember( item_id );
				PrintMember( number );
				PrintMember( is_present );
				
				WorkDataManager wkMgr = SingletonMonoBehaviour<WorkDataManager>.instance;
				WorkItemData itemData = wkMgr.itemData;
				itemData.Set(item_id, number);
				
				return is_present;
			}
		}
		
		
		
		/// <summary>
		/// One drawn reward. WriteWork builds a GachaGetItemData or GachaGetCardData for the result
		/// list and applies card side effects. It returns 1 for a card and 2 for an item when
		/// is_present is above 0, and 0 otherwise.
		/// </summary>
		private class JsonGachaResultObj : JsonToWriteWork
		{
			public int reward_id;	//ユーザに出る報酬ID
			public int reward_type;		//報酬タイプ
			public int reward_number;	//報酬数
			public int is_new;	//新規取得かどうか
			public int is_present;	//広場に飛ぶかどうか

			public int exp;
			public int step;
			/// <summary>
			/// Defaults to 1 when the entry carries no skill_level.
			/// </summary>
			public int skill_level = 1;
			
			/// <summary>
			/// Casts the raw reward_type to the enum; values matching neither Item nor Card fall to
			/// the default case.
			/// </summary>
			private GameDefine.eRewardType rewardType
			{
				get{ return (GameDefine.eRewardType)this.reward_type; }
			}
			
			public override int WriteWork()
			{
				PrintMember( reward_id );
				PrintMember( reward_type );
				PrintMember( reward_number );
				PrintMember( is_new );
				PrintMember( is_present );
				
				TempData.GachaTempData temp = SingletonMonoBehaviour<TempData>.instance.gachaTemp;
				GachaGetDataBase gachaData = null;
				
				switch( this.rewardType )
				{
				case GameDefine.eRewardType.Item:			//アイテムだった時
					gachaData = new GachaGetItemData( reward_id, reward_number, is_new );
					break;
				case GameDefine.eRewardType.Card:			//カードだった時
					gachaData = new GachaGetCardData( reward_id, is_new, exp, skill_level, step );
					
					{ 	//fan加算したりしないとだめらしい
						// A card reward also raises the user's fan count by what AddCharaData
						// returns, saves, checks the first memorial story and opens the card's
						// story, in that order.
						WorkDataManager wkMgr = SingletonMonoBehaviour<WorkDataManager>.instance;
						
						MasterCardData.CardData cardMasterData;
						
						//ガチャで当たったカードcharaId取得
						cardMasterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData( reward_id );
						int charaId_test = (int)cardMasterData.charaId;
						
						//fan上げる処理
						int addFanNum = wkMgr.charaData.AddCharaData( charaId_test, 0, true );
						
						WorkUserData.UserData wkUserData = wkMgr.userData.userData;
						wkUserData.fan += addFanNum;
						
						// サーバにセーブデータを上げる処理 
						Cute.Toolbox.SavedataManager.Save();
						
						// 思い出を1冊開くかチェック
						wkMgr.storyData.AddFirstMemorialStory( charaId_test );
						
						cardMasterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData( reward_id );
						int tmpOpenStoryId = (int)cardMasterData.openStoryId;
						
						wkMgr.storyData.OpenStory( tmpOpenStoryId );
						
						WorkAlbumData wkAlbumData = wkMgr.albumData;
						// An album entry is created only for a card id not yet in the album, so
						// Add never meets a duplicate key.
						if( !wkAlbumData.dictionary.ContainsKey( reward_id ) )
						{
							WorkAlbumData.AlbumData albumData;
							
							albumData = new WorkAlbumData.AlbumData( reward_id, false, 0 );
							wkMgr.albumData.dictionary.Add( albumData.cardId, albumData );
						}
					}
					
					break;
				default:
					// Other reward types return 0 before anything is added to the temp list.
					return 0;
				}
				
				temp.Add( gachaData );
				
				int result = 0;
				
				if( this.rewardType == GameDefine.eRewardType.Card )
				{
					if ( is_present > 0) {
						result = 1;
					}
				}
				else
				if( this.rewardType == GameDefine.eRewardType.Item )
				{
					if ( is_present > 0) {
						result = 2;
					}
				}
				
				return result;
			}
		}
		
		
		
		/// <summary>
		/// One card granted by the draw, keyed by serial_id. WriteWork gets the owned card record
		/// from AddCardData and copies the response stats onto it. It then applies the same fan,
		/// story and album updates as a card gacha result.
		/// </summary>
		private class JsonCardListObj : JsonToWriteWork
		{
			public int serial_id;
			public int card_id;
			public int level;
			public int exp;
			public int step;
			public int love;
			public int protect;
			
			/// <summary>
			/// Defaults to 1 when the entry carries no skill_level.
			/// </summary>
			public int skill_level = 1;
			
			public override int WriteWork()		//基本JsonGachaResultObj()と同じ
			{
				PrintMember( serial_id );
				PrintMember( card_id );
				PrintMember( exp );
				PrintMember( step );
				PrintMember( love );
				PrintMember( skill_level );
				PrintMember( protect );
				
				WorkDataManager wkMgr = SingletonMonoBehaviour<WorkDataManager>.instance;
				
				WorkCardData.CardData cardData = wkMgr.cardData.AddCardData( this.serial_id );
				cardData.SetCardId( this.card_id );
				cardData.exp = exp;
				cardData.step = step;
				cardData.love = love;
				cardData.SetLiveSkillLevel(this.skill_level);
				// Any non-zero protect value marks the card protected.
				cardData.isProtect = 
					protect == 0 ? 
					false : true;
				
				{	//fan加算したりしないとだめらしい
					MasterCardData.CardData cardMasterData;
					
					//ガチャで当たったカードcharaId取得
					int charaId_test = (int)cardData.GetCharaId();
					
					//fan上げる処理
					int addFanNum = wkMgr.charaData.AddCharaData( charaId_test, 0, true );
					
					WorkUserData.UserData wkUserData = wkMgr.userData.userData;
					wkUserData.fan += addFanNum;
					
					// サーバにセーブデータを上げる処理 
					Cute.Toolbox.SavedataManager.Save();
					
					// 思い出を1冊開くかチェック
					wkMgr.storyData.AddFirstMemorialStory( charaId_test );
					
					cardMasterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[ cardData.GetCardId() ];
					int tmpOpenStoryId = (int)cardMasterData.openStoryId;
					
					wkMgr.storyData.OpenStory( tmpOpenStoryId );
				}

				WorkAlbumData wkAlbumData = wkMgr.albumData;
				if( !wkAlbumData.dictionary.ContainsKey( cardData.GetCardId() ) )
				{
					WorkAlbumData.AlbumData albumData;
					
					albumData = new WorkAlbumData.AlbumData( cardData.GetCardId(), false, 0 );
					wkMgr.albumData.dictionary.Add( albumData.cardId, albumData );
				}
				
				return 0;
			}
		}
		
		
		
		private class JsonStoryListObj : JsonToWriteWork
		{
			public int story_id;
			
			public override int WriteWork()
			{
				PrintMember( story_id );
				
				WorkDataManager wkMgr = SingletonMonoBehaviour<WorkDataManager>.instance;
				
				//ガチャから得られるストーリーは受領しポイントなし
				wkMgr.storyData.AddStoryDetailData(story_id, 0);
				wkMgr.storyData.OpenStory(story_id);
				
				return 0;
			}
		}
		
		
		
		private class JsonPanelMissionObj : JsonToWriteWork
		{
			public int campaign_id;
			public int rap;
			public int mission_id;
			public int score;
			public int state;
			
			public override int WriteWork()
			{
				PrintMember( campaign_id );
				PrintMember( rap );
				PrintMember( mission_id );
				PrintMember( score );
				PrintMember( state );
				
				return 0;
			}
		}
	}
}
