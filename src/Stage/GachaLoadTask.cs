/*
 * Loads the gachas and jewel shop entries currently open and rebuilds the gacha selection state
 * from them. Parse resets the rate flag and clears the selection and shop lists. It then filters
 * each open gacha against master data and the player's items, and records shop purchase counts,
 * deadlines and limit times. Finally it checks the previously targeted gacha id against the new
 * list and resets it to 0 when it no longer applies.
 */
using LitJson;

namespace Stage
{
	public class GachaLoadTask : BaseTask
	{
		public GachaLoadTask()
		{
			this.type = ApiType.Type.GachaLoad;
		}
		
		override protected int Parse()
		{
			int ret = base.Parse();
			if ( ret != (int)GameDefine.RESULT_API_PARSE.OK ) return ret;
			
			MasterGachaData masterGacha = SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaData;
			WorkDataManager wkMgr = SingletonMonoBehaviour<WorkDataManager>.instance;
			JsonData data = this.ResponseData[ "data" ];
			
			{
				// Cleared first so a response without rate_enable, or with any value other than 1,
				// leaves rates disabled.
				GameDefine.GACHA_RATE_ENABLE = false;
				
				if ( data.Keys.Contains("rate_enable") ) {
					if ( data["rate_enable"].ToInt() == 1 ) {
						GameDefine.GACHA_RATE_ENABLE = true;
					}
				}
			}
			
			TempData.GachaSelectTempData gachaSelect = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
			// Lists are cleared before the rebuild so entries from an earlier load never remain.
			gachaSelect.Clear();
			wkMgr.jewelShopData.OpenJewelShopInfoListClear();
			
			wkMgr.jewelShopData.AllJewelShopIdListClear();
			
			if ( data.Keys.Contains("open_gacha_list") )
			{
				JsonData openGachaList = data[ "open_gacha_list" ];
				
				if ( openGachaList != null ) {
					for ( int i = 0; i < openGachaList.Count; i++ )
					{
						JsonData gachaData = openGachaList[i];
						
						int id = gachaData[ "gacha_id" ].ToInt();
						
						if( masterGacha.Get( id ) == null ) continue;	//ガチャリストは現在時間で選択されてるから
						
						MasterGachaData.GachaData gachaData_Master = masterGacha.Get( id );
						
						// Present gachas mark that a free gacha exists, and a local free draw when
						// is_free is true; they are still added to the id list below.
						if( gachaData_Master.type == GameDefine.eGACHA_TYPE_MAIN.PRESENT )	//プレゼント
						{
							if( gachaData.Keys.Contains("is_free") == true )
							{
								if( gachaData["is_free"].ToBoolean() == true )
								{
									gachaSelect.isFreeLocalGacha = true;
								}
							}
							
							if( gachaSelect.isGachaFreeExist == false )
							{
								gachaSelect.isGachaFreeExist = true;
							}
						}
						else if( gachaData_Master.type == GameDefine.eGACHA_TYPE_MAIN.GACHA )	//ガチャ
						{
							// SCPU_01 and SCPU_02 go only to the special list and are never added
							// to the main id list.
							if( gachaData_Master.typeDetail == GameDefine.eGACHA_TYPE_DETAIL.SCPU_01
								|| gachaData_Master.typeDetail == GameDefine.eGACHA_TYPE_DETAIL.SCPU_02)
							{
								gachaSelect.GachaSpListAdd( (int)gachaData_Master.id );		//スパークリングチケット用表示ID
								continue;
							}
							
							if( gachaSelect.isGachaPremiumExist == false )
							{
								gachaSelect.isGachaPremiumExist = true;
							}
							
							//1回10連を表示する場合、無料ガチャか判別
							{
								// Free-draw data is recorded per extendId only when the entry
								// carries is_daily_free and extendId is positive. The gacha id is
								// passed only when the draw is free, 0 otherwise, and the last
								// flag tells whether multiDrawNum exceeds 1.
								if( gachaData.Keys.Contains("is_daily_free") && gachaData_Master.extendId > 0 )
								{
									TempData.GachaSelectTempData tmpTemp = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
									SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp.GetGachaFreeData( gachaData_Master.extendId );
									if( gachaData["is_daily_free"].ToBoolean() == true )
									{
										if( gachaData_Master.multiDrawNum > 1 )
										{
											tmpTemp.SetGachaFreeData( gachaData_Master.extendId, id, true, true );
										}
										else
										{
											tmpTemp.SetGachaFreeData( gachaData_Master.extendId, id, true, false );
										}
									}
									else
									{
										if( gachaData_Master.multiDrawNum > 1 )
										{
											tmpTemp.SetGachaFreeData( gachaData_Master.extendId, 0, false, true );
										}
										else
										{
											tmpTemp.SetGachaFreeData( gachaData_Master.extendId, 0, false, false );
										}
									}
								}
							}
						}
						else if( gachaData_Master.type == GameDefine.eGACHA_TYPE_MAIN.ITEM )	//アイテム
						{
							//アイテムを所持していない
							if( !wkMgr.itemData.dictionary.ContainsKey( gachaData_Master.id ) )
							{
								continue;
							}
							
							if( gachaSelect.isExist( gachaData_Master.baseId ) )
							{
								continue;
							}
							
							id = (int)gachaData_Master.baseId;
						}
						
						// A SINGLE gacha is listed only when is_daily_single is present and true.
						if( gachaData_Master.type == GameDefine.eGACHA_TYPE_MAIN.GACHA &&
							gachaData_Master.typeDetail == GameDefine.eGACHA_TYPE_DETAIL.SINGLE )
						{
							bool match = false;
							if( gachaData.Keys.Contains("is_daily_single") == true )
							{
								match = gachaData["is_daily_single"].ToBoolean();
							}
							
							if( match == false )	//単発の場合デイリーじゃないとリストに追加しないよ
							{
								continue;
							}
						}
						
						gachaSelect.gachaIdListAdd( id );
					}
				}
			}
			
			if ( data.Keys.Contains("open_jewel_shop_list") )
			{
				JsonData openJewelShopList = data[ "open_jewel_shop_list" ];
				
				if ( openJewelShopList != null ) 
				{
					for ( int i = 0; i < openJewelShopList.Count; i++ )
					{
						JsonData jewelShopListData = openJewelShopList[i];
						
						// -1 marks an id or buy count missing from the entry.
						int JewelshopId = -1;
						int UserBuyCount = -1;
						
						if ( jewelShopListData.Keys.Contains("id") ) 
						{
							JewelshopId = jewelShopListData[ "id" ].ToInt();
						}
						
						if ( jewelShopListData.Keys.Contains("user_buy_count") ) 
						{
							UserBuyCount = jewelShopListData[ "user_buy_count" ].ToInt();
						}

						// Buy counts are recorded only when both id and count were present.
						if( JewelshopId > -1 && UserBuyCount > -1 )
						{
							wkMgr.jewelShopData.AddUserBuyCount( JewelshopId, UserBuyCount );
						}
						
						if ( jewelShopListData.Keys.Contains("buy_end_time") ) 
						{
							long endTime = jewelShopListData[ "buy_end_time" ].ToLong();
							wkMgr.jewelShopData.AddParchaseDeadline( JewelshopId, endTime );
						}
						
						if ( jewelShopListData.Keys.Contains("sc_use_limit_time") ) 
						{
							long endTime = jewelShopListData[ "sc_use_limit_time" ].ToLong();
							int scItemId = wkMgr.scData.GetScItemId( JewelshopId );
							// A limit time is stored only when it is positive and GetScItemId
							// gives an id above -1.
							if( endTime > 0 && scItemId > -1 )
							{
								// 存在しないならデータ作って、適応日を保存
								wkMgr.scData.AddScUseLimitTime( scItemId, endTime );
							}
						}
						
						if( JewelshopId > -1 )
						{
							wkMgr.jewelShopData.SetJewelShopId( JewelshopId );
							wkMgr.jewelShopData.SetAllJewelShopId( JewelshopId ); 
						}						
					}
				}
			}
			
			// The previously targeted id survives only if it is still in the rebuilt list. A
			// SINGLE gacha is replaced by its baseId, and an item gacha falls to 0 when the item
			// is missing or its count is 0 or less. An id not found at all becomes 0: target 12
			// with list [3, 7] gives 0.
			int idTmp = gachaSelect.targetGachaId;
			bool isFind = false;
			for( int i = 0; i < gachaSelect.gachaIdList.Count; i++ )
			{
				if( idTmp == gachaSelect.gachaIdList[ i ] )
				{
					isFind = true;
					
					MasterGachaData.GachaData gachaDatum = masterGacha.Get( idTmp );
					if( gachaDatum.type == GameDefine.eGACHA_TYPE_MAIN.GACHA &&
						gachaDatum.typeDetail == GameDefine.eGACHA_TYPE_DETAIL.SINGLE )
					{
						idTmp = (int)gachaDatum.baseId;
					}
					else
					if( gachaDatum.type == GameDefine.eGACHA_TYPE_MAIN.ITEM )
					{
						if( !wkMgr.itemData.dictionary.ContainsKey( idTmp ) )
						{
							idTmp = 0;
							break;
						}
						
						WorkItemData.ItemData wkItemData = wkMgr.itemData.dictionary[ idTmp ];
						if( wkItemData.num <= 0 )
						{
							idTmp = 0;
							break;
						}
					}
				}
			}
			
			if( isFind == false )
			{
				idTmp = 0;
			}
			
			gachaSelect.targetGachaId = idTmp;
			
			return ret;
		}
	}
}
