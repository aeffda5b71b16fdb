/*
 * Static helpers that resolve cross-references between the master tables held by
 * MasterDataManager, following id fields from one table into the next: detail to live data, live
 * data to music, card rarity to star rank bonuses, and group tables to live data. One helper
 * instead interpolates a stat by level without touching any table. Nothing is cached, so each call
 * reads the current tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Stage.GameDefine;
using CodeStage.AntiCheat.ObscuredTypes;
using static Stage.LiveDefine;

namespace Stage
{
	public class MasterDataUtil
	{
		//---------------------------------------------
		// Public Static Method
		//---------------------------------------------
		/** ライブ情報を詳細情報のIDから取得 */
		public static MasterLiveData.LiveData GetLiveDataFromDetailId( int id )
		{
			MasterLiveDetail masterLiveDetail = MasterDataManager.instance.masterLiveDetail;
			// The detail row's liveDataId links it to its live data entry, which is read by the
			// lookup that follows.
			MasterLiveDetail.LiveDetail data = masterLiveDetail.dictionary[id];

			MasterLiveData masterLiveData = MasterDataManager.instance.masterLiveData;
			return masterLiveData.dictionary[(int)data.liveDataId];
		}

		public static MasterLiveDetail.LiveDetail GetLiveDetailDataFromLiveIdAndDifficulty(int liveId, int difficulty)
		{
			MasterLiveDetail masterLiveDetail = MasterDataManager.instance.masterLiveDetail;
			// This is a linear scan over every detail row. It returns the first row, in the
			// dictionary's enumeration order, whose live id and difficulty both match, and null
			// when none does.
			foreach( KeyValuePair<int,MasterLiveDetail.LiveDetail> kvp in masterLiveDetail.dictionary)
			{
				if (kvp.Value.liveDataId == liveId && kvp.Value.difficultyType == difficulty)
				{
					return kvp.Value;
				}
			}
			return null;
		}

		/** ライブIDから楽曲名を取得 */
		public static string GetMusicNameFromLiveId( int liveId, bool isEnableLineCode = false )
		{
			MasterLiveData masterLiveData = MasterDataManager.instance.masterLiveData;
			MasterMusicData masterMusicData = MasterDataManager.instance.masterMusicData;

			MasterLiveData.LiveData liveData = masterLiveData.dictionary[liveId];
			if( liveData == null ) { return null; }

			// The live row's musicDataId selects the music entry. isEnableLineCode picks
			// GetMusicNameAdaptLineFeed instead of the plain GetMusicName.
			MasterMusicData.MusicData musicData = masterMusicData.dictionary[(int)liveData.musicDataId];
			return isEnableLineCode ? (string)musicData.GetMusicNameAdaptLineFeed() : (string)musicData.GetMusicName();
		}

		/** 計算ステータスを取得 */
		public static int GetCalcStatus( int minParam, int maxParam, int nowLevel, int maxLevel )
		{
            int param = 0;
            // Below max level the value rises linearly from minParam at level 1 toward maxParam,
            // rounded up. At or past max level it is capped at maxParam.
            if (maxLevel > nowLevel)
            {
                // Example: min 100, max 500, level 3 of 5 gives ceil(400f / 4 * 2) + 100 = 300.
                param = (Mathf.CeilToInt((float)(maxParam - minParam) / (maxLevel - 1) * (nowLevel - 1)) + minParam);
            }
            else
            {
                param = maxParam;
            }
            return param;
		}

		/** カード上限レアからボーナス値を取得 */
		public static int GetMoneyEffectValue( int cardId, int rank )
		{
			int value = 0;
			MasterCardData masterCardData = MasterDataManager.instance.masterCardData;
			MasterCardData.CardData cardData = masterCardData.dictionary[cardId];

			MasterStarRankEffect starRankEffect = MasterDataManager.instance.masterStarRankEffect;
			// The card's rarity, cast to eCardRarity, and the star rank together select the money
			// bonus rate from the star rank effect table.
			value = starRankEffect.GetMoneyBonusRate( (eCardRarity)(int)cardData.rarity, rank );

			return value;
		}

		/** カード上限レアからボーナス値を取得 */
		public static int GetDropEffectValue( int cardId, int rank )
		{
			int value = 0;
			MasterCardData masterCardData = MasterDataManager.instance.masterCardData;
			// This mirrors GetMoneyEffectValue, but it fetches the card through GetData and reads
			// the drop bonus rate instead.
			MasterCardData.CardData cardData = masterCardData.GetData( cardId );

			MasterStarRankEffect starRankEffect = MasterDataManager.instance.masterStarRankEffect;
			value = starRankEffect.GetDropBonusRate( (eCardRarity)(int)cardData.rarity, rank );

			return value;
		}

		/** マスタープラスグループ辞書を取得 */
		public static Dictionary<eMasterPlusGroup, List<MasterLiveData.LiveData>> GetMasterPlusGroupDic()
		{
			var dic = new Dictionary<eMasterPlusGroup, List<MasterLiveData.LiveData>>();
			MasterDataManager masterDataManager = MasterDataManager.instance;
			MasterLiveData masterLiveData = masterDataManager.masterLiveData;

			// Indices 1 to 3 are cast to eMasterPlusGroup. Any index that no case matches is
			// skipped by the default branch.
			for ( int i = 1; i < 4; i ++ )
			{
				eMasterPlusGroup groupType = (eMasterPlusGroup)i;
                List<MasterLiveData.LiveData> list = new List<MasterLiveData.LiveData>();

				switch (groupType)
				{
					case eMasterPlusGroup.Group_A:
                        var masterMasterPlusGroup1 = masterDataManager.masterMasterPlusGroup1.dictionary;
						foreach( var kvp in masterMasterPlusGroup1 )
						{
							// Each group table row refers to live data by live_data_id. Rows for
							// which Get returns null are left out.
							var liveData = masterLiveData.Get(kvp.Value.live_data_id);
							if(liveData != null)
							{
								list.Add(liveData);
							}
						}
						break;
					case eMasterPlusGroup.Group_B:
                        var masterMasterPlusGroup2 = masterDataManager.masterMasterPlusGroup2.dictionary;
						foreach( var kvp in masterMasterPlusGroup2 )
						{
							var liveData = masterLiveData.Get(kvp.Value.live_data_id);
							if(liveData != null)
							{
								list.Add(liveData);
							}
						}
						break;
					case eMasterPlusGroup.Group_C:
                        var masterMasterPlusGroup3 = masterDataManager.masterMasterPlusGroup3.dictionary;
						foreach( var kvp in masterMasterPlusGroup3 )
						{
							var liveData = masterLiveData.Get(kvp.Value.live_data_id);
							if(liveData != null)
							{
								list.Add(liveData);
							}
						}
						break;
					default:
						continue;
				}

				// Only groups with at least one resolved live are sorted ascending by sort and
				// added, so an empty group has no key in the result.
				if(list.Count > 0)
				{
					list.Sort((x, y) =>
					{
						if(x.sort < y.sort)
						{
							return -1;
						}
						if(x.sort > y.sort)
						{
							return 1;
						}
						return 0;
					});
                    dic.Add(groupType, list);
				}
			}

			return dic;
		}
	}
}
