/*
 * Gathers helper queries over the player's work data, master data and temporary live state:
 * picking unit and supporter cards, summing live parameters with attribute, room, event and
 * leader-skill bonuses, and filtering which lives and difficulties are playable for normal play,
 * tours and the sound booth. Every method is static and reads shared singletons (WorkDataManager,
 * MasterDataManager, TempData, LocalData) instead of taking them as arguments, so results depend
 * on what those hold at call time. Several queries also write back. GetAndUpdatePlayableLiveList
 * turns locked difficulties to NEW, OpenLiveByTime adds or removes live entries,
 * GetTourPlayableList copies records into tour details, and SetWorkOnetimeStoryIdList opens
 * stories. Parameter sums call GetSupporterList or GetSupporterListWithEventBonus to add half of
 * the best non-unit cards' stats on top of the unit's own.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

namespace Stage
{
	/// <summary>
	/// ワークデータから抽出するデータのあれこれ
	/// </summary>
	public static class WorkDataUtil
	{
		/// <summary>
		/// Item id read by GetRehearsalTicketCount through GetItemCount; it is a mutable public
		/// static, so any assignment changes what that count reports.
		/// </summary>
		public static int ID_REHEARSAL_TICKET = 40001;


		/// <summary>
		/// Uses the home unit number stored in favorite data, so the result follows whichever home
		/// unit is currently set.
		/// </summary>
		public static ObscuredInt[] GetFavoriteUnitData()
		{
			return GetFavoriteUnitData(SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.homeUnitNo);

		}

		/// <summary>
		/// Returns exactly UNIT_MAX_MEMBERS card serials. When the tutorial is finished and the
		/// favorite entry reports enabled, the favorite's serials are copied slot by slot;
		/// otherwise the main unit is used, keeping only the first card of each character, packed
		/// to the front and padded with 0.
		/// </summary>
		public static ObscuredInt[] GetFavoriteUnitData(int unitId)
		{
			WorkDataManager _workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			ObscuredInt[] _returnValue = new ObscuredInt[LiveDefine.UNIT_MAX_MEMBERS];

			WorkFavoriteData _workFavoriteData = _workDataManager.favoriteData;
			// Units above 1 have no favorite entry and fall back to the home room, as in
			// GetFavoriteChangeFlagList.
			if (1 < unitId)
			{
				unitId = _workFavoriteData.homeUnitNo;
			}
			// Dictionary indexer: a unit number with no favorite entry throws KeyNotFoundException
			// rather than falling back to anything.
			WorkFavoriteData.FavoriteData _favoriteData = _workFavoriteData.dictionary[unitId];
			LocalData.TutorialData _localTutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
			// Both conditions are needed; while the tutorial is unfinished the favorite entry is
			// ignored even when it is enabled.
			if (_localTutorialData.step == TutorialDefine.eTutorialStep.Finish
				&& _favoriteData.IsEnable())
			{
				for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS; i++)
				{
					_returnValue[i] = _favoriteData.GetUnitSerial(i);
				}
			}
			else
			{
				WorkUnitData _workUnitData = _workDataManager.unitData;
				WorkUnitData.UnitData _unitData = _workUnitData.GetMainUnit();
				// Character ids already placed; a later card of the same character is dropped.
				// Example: main unit serials A, B, C, D, E where A and C share a character gives
				// A, B, D, E, 0.
				List<int> _addedList = new List<int>();
				int _unitSerialCnt = 0;
				for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS; i++)
				{
					WorkCardData.CardData _cardData = _workDataManager.cardData.GetCardDataWithSerial(_unitData.GetUnitSerial(i));
					if (!_addedList.Contains(_cardData.GetCharaId()))
					{
						_addedList.Add(_cardData.GetCharaId());
						// Writes at _unitSerialCnt, not i, so kept serials stay contiguous at the
						// front after duplicates are skipped.
						_returnValue[_unitSerialCnt] = _unitData.GetUnitSerial(i);
						_unitSerialCnt++;
					}
				}
				// Clears the tail slots left empty by skipped duplicates, so the array always ends
				// in zeros rather than unset entries.
				for (int i = _unitSerialCnt; i < LiveDefine.UNIT_MAX_MEMBERS; i++)
				{
					_returnValue[i] = 0;
				}
			}


			return _returnValue;
		}

		/// <summary>
		/// サポート対象とするカードの一覧を作成
		/// </summary>
		/// <param name="unitId"></param>
		/// <returns></returns>
		public static List<WorkCardData.CardData> GetSupporterList(int unitId, int liveDetailId)
		{
			// Builds the supporter candidates: every owned member card whose serial is not in the
			// unit, sorted by total parameter with a 1.3x boost for cards matching the live's
			// type, trimmed to at most UNIT_MAX_MEMBERS * 2 entries. An empty list comes back when
			// unitId is 0 or the live detail is not found.
			List<WorkCardData.CardData> _returnValue = new List<WorkCardData.CardData>();
			List<WorkCardData.CardData> _workList = new List<WorkCardData.CardData>();
			// A null result here ends the method with an empty list before any unit or card data
			// is read.
			MasterLiveDetail.LiveDetail _liveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.Get(liveDetailId);
			// ユニットが組まれていない
			if (unitId == 0
				|| _liveDetail == null)
			{
				return _returnValue;
			}
			MasterLiveData.LiveData _masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.Get(_liveDetail.liveDataId);
			// Indexer lookup: a nonzero unitId missing from unit data throws KeyNotFoundException.
			WorkUnitData.UnitData _unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[unitId];
			WorkCardData _workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
			// Used as a set of serials already in the unit; the stored value 1 is never read.
			// Repeated serials, including repeated 0 for empty slots, are added once thanks to the
			// ContainsKey guard, since Dictionary.Add throws on a duplicate key.
			Dictionary<int, int> _unitEditedDic = new Dictionary<int, int>();
			for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS; i++)
			{
				if (!_unitEditedDic.ContainsKey(_unitData.GetUnitSerial(i)))
				{
					_unitEditedDic.Add(_unitData.GetUnitSerial(i), 1);
				}
			}
			// Every owned member card is a candidate unless its serial is one of the unit's, so
			// unit members never appear as their own supporters.
			List<WorkCardData.CardData> _sortDataList = _workCardData.GetMemberList();
			for (int i = 0; i < _sortDataList.Count; i++)
			{
				if (!_unitEditedDic.ContainsKey(_sortDataList[i].serialId))
				{
					_workList.Add(_sortDataList[i]);
				}
			}
			// Higher boosted totals come first; ties are ordered by card id, then by serial id.
			_workList.Sort((x, y) =>
			{
				// ソング属性ボーナスをつける
				float _x = x.GetTotalParam();
				float _y = y.GetTotalParam();
				// Only the sort key is boosted; the returned cards keep their stored values.
				// Example: totals of 10000 matching and 12000 not matching compare as 13000
				// against 12000, so the matching card ranks first.
				if (x.GetAttribute() == _masterLiveData.type)
				{
					_x *= 1.3f;
				}
				if (y.GetAttribute() == _masterLiveData.type)
				{
					_y *= 1.3f;
				}
				if (_x > _y)
				{
					return -1;
				}
				else if (_x == _y)
				{
					if (x.GetCardId() < y.GetCardId())
					{
						return -1;
					}
					else if (x.GetCardId() == y.GetCardId())
					{
						if (x.serialId < y.serialId)
						{
							return -1;
						}
						else
						{
							// Equal serials return 0 so a card compared with itself is consistent;
							// distinct cards never compare equal, which gives a deterministic
							// order.
							return x.serialId == y.serialId ? 0 : 1;
						}
					}
					else
					{
						return 1;
					}
				}
				else
				{
					return 1;
				}
			});
			// Keeps the top UNIT_MAX_MEMBERS * 2 cards; the break stops early when fewer
			// candidates exist, so the result may be shorter or empty.
			for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS * 2; i++)
			{
				if (i >= _workList.Count)
				{
					break;
				}
				_returnValue.Add(_workList[i]);
			}
			return _returnValue;
		}
		/// <summary>
		/// Ranks owned member cards not listed in serialIdList for an event live and returns up to
		/// UNIT_MAX_MEMBERS * 2 of them. Unlike GetSupporterList, the attribute compared is the
		/// medley type held in the live temp data, and each stat is scaled separately by its own
		/// event bonus percentage before rounding up and summing.
		/// </summary>
		public static List<WorkCardData.CardData> GetSupporterListWithEventBonus(List<int> serialIdList, int musicType, EventDefine.eEventType eventType)
		{
			// ソング属性スケーリング
			float xVocalScale;
			float xDanceScale;
			float xVisualScale;
			float yVocalScale;
			float yDanceScale;
			float yVisualScale;

			List<WorkCardData.CardData> _returnValue = new List<WorkCardData.CardData>();
			List<WorkCardData.CardData> _workList = new List<WorkCardData.CardData>();
			WorkCardData _workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
			List<WorkCardData.CardData> _sortDataList = _workCardData.GetMemberList();
			for (int i = 0; i < _sortDataList.Count; i++)
			{
				if (!serialIdList.Contains(_sortDataList[i].serialId))
				{
					_workList.Add(_sortDataList[i]);
				}
			}
			int xTotalParameter = 0;
			int yTotalParameter = 0;
			TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			_workList.Sort((x, y) =>
			{
				// ソング属性ボーナスをつける
				xVocalScale = 100.0f;
				xDanceScale = 100.0f;
				xVisualScale = 100.0f;
				yVocalScale = 100.0f;
				yDanceScale = 100.0f;
				yVisualScale = 100.0f;
				// The medley type from the live temp data decides the 30 point attribute bonus,
				// compared as ints with the card attribute.
				if ((int)x.GetAttribute() == (int)liveTempData._medleyType)
				{
					xVocalScale += 30;
					xDanceScale += 30;
					xVisualScale += 30;
				}
				if ((int)y.GetAttribute() == (int)liveTempData._medleyType)
				{
					yVocalScale += 30;
					yDanceScale += 30;
					yVisualScale += 30;
				}

				// Medley, Party and every other event type except Tour add the medley bonus
				// percentages to both cards; Tour leaves the scales at 100 or 130.
				switch (eventType)
				{
					case EventDefine.eEventType.Medley:
					case EventDefine.eEventType.Party:
					default:
						xVocalScale += liveTempData._medleyVocalBonusPercent;
						xDanceScale += liveTempData._medleyDanceBonusPercent;
						xVisualScale += liveTempData._medleyVisualBonusPercent;
						yVocalScale += liveTempData._medleyVocalBonusPercent;
						yDanceScale += liveTempData._medleyDanceBonusPercent;
						yVisualScale += liveTempData._medleyVisualBonusPercent;
						break;

					case EventDefine.eEventType.Tour:
						// ツアーはボーナス無し
						break;
				}

				// Each stat is rounded up separately before summing. Example: vocal 4000, dance
				// 3000, visual 2000 with a matching attribute and a 20 percent vocal bonus gives
				// ceil(4000*1.5)+ceil(3000*1.3)+ceil(2000*1.3) = 6000+3900+2600 = 12500.
				xTotalParameter = Mathf.CeilToInt(x.GetParam(1) * (xVocalScale * 0.01f)) + Mathf.CeilToInt(x.GetParam(2) * (xDanceScale * 0.01f)) + Mathf.CeilToInt(x.GetParam(3) * (xVisualScale * 0.01f));
				yTotalParameter = Mathf.CeilToInt(y.GetParam(1) * (yVocalScale * 0.01f)) + Mathf.CeilToInt(y.GetParam(2) * (yDanceScale * 0.01f)) + Mathf.CeilToInt(y.GetParam(3) * (yVisualScale * 0.01f));
				// Same ordering as GetSupporterList: higher total first, then lower card id, then
				// lower serial id.
				if (xTotalParameter > yTotalParameter)
				{
					return -1;
				}
				else if (xTotalParameter == yTotalParameter)
				{
					if (x.GetCardId() < y.GetCardId())
					{
						return -1;
					}
					else if (x.GetCardId() == y.GetCardId())
					{
						if (x.serialId < y.serialId)
						{
							return -1;
						}
						else
						{
							return x.serialId == y.serialId ? 0 : 1;
						}
					}
					else
					{
						return 1;
					}
				}
				else
				{
					return 1;
				}
			});
			// Same cap as GetSupporterList; the list can be shorter when few cards remain after
			// exclusion.
			for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS * 2; i++)
			{
				if (i >= _workList.Count)
				{
					break;
				}
				_returnValue.Add(_workList[i]);
			}
			return _returnValue;
		}

		/// <summary>
		/// サポートカードのライブパラメータの合計値を取得する
		/// </summary>
		/// <param name="liveDetailId">ライブの難易度ID</param>
		/// <returns>サポートカードのライブパラメータ合計値</returns>
		public static ObscuredInt[] GetSupporterLiveParameter(int liveDetailId, bool isMedley = false, List<int> serialIdList = null, int musicType = 0, List<WorkCardData.CardData> cardDataList = null)
		{
			// ソング属性ボーナス
			int _attributeScale = 0;
			// Returns a four slot array where slot 0 stays 0 and slots 1 to 3 hold half of each
			// supporter's vocal, dance and visual stat after bonuses. Without medley, the
			// attribute comes from the live's master data and a null cardDataList is filled from
			// GetSupporterList for the selected unit; with medley, musicType is the attribute and
			// cards come from GetSupporterListWithEventBonus.
			if (!isMedley)
			{
				// Indexer lookups: an unknown liveDetailId or live data id throws instead of
				// returning zeros.
				MasterLiveDetail.LiveDetail _masterLiveDetailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary[liveDetailId];
				MasterLiveData.LiveData _masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[_masterLiveDetailData.liveDataId];
				// The live's type is cast to an int so it can be compared with card attributes and
				// ATTRIBUTE_MIX below.
				_attributeScale = (int)_masterLiveData.type;

				if (cardDataList == null)
				{
					// 選んであるサポートカードを取得
					cardDataList = GetSupporterList(SingletonMonoBehaviour<TempData>.instance.liveTemp._selectUnitId, liveDetailId);
				}

			}
			else
			{
				_attributeScale = musicType;

				if (cardDataList == null)
				{
					// When neither cards nor serials are given, the exclusion set is the selected
					// unit's nonzero serials, so empty slots are not passed on.
					if (serialIdList == null)
					{
						serialIdList = new List<int>();
						WorkUnitData.UnitData _unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[SingletonMonoBehaviour<TempData>.instance.liveTemp._selectUnitId];
						for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS; i++)
						{
							if (_unitData.GetUnitSerial(i) != 0)
							{
								serialIdList.Add(_unitData.GetUnitSerial(i));
							}
						}
					}
					// Always passes Medley as the event type, so the medley bonus percentages
					// enter the ranking here.
					cardDataList = GetSupporterListWithEventBonus(serialIdList, musicType, EventDefine.eEventType.Medley);
				}
			}

			// Read after the card list is built; only its medley bonus percentages are used, and
			// only when isMedley is set.
			TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// ベースパラメータ
			ObscuredInt[] _returnValue = new ObscuredInt[4] { 0, 0, 0, 0 };
			for (int i = 0; i < cardDataList.Count; i++)
			{
				int _baseParam1 = cardDataList[i].GetParam(1);
				int _baseParam2 = cardDataList[i].GetParam(2);
				int _baseParam3 = cardDataList[i].GetParam(3);

				// ボーナスを掛ける
				int _paramScale1 = 0;
				int _paramScale2 = 0;
				int _paramScale3 = 0;
				// A MIX live gives every supporter the 30 point bonus regardless of its own
				// attribute.
				if (cardDataList[i].GetAttribute() == _attributeScale
					|| _attributeScale == (int)GameDefine.eAttributeType.ATTRIBUTE_MIX)
				{
					_paramScale1 += 30;
					_paramScale2 += 30;
					_paramScale3 += 30;
				}

				// イベント(メドレー)
				if (isMedley)
				{
					// Medley percentages stack on the attribute bonus. Example: 30 plus a 10
					// percent vocal bonus makes the vocal multiplier 1.4.
					_paramScale1 += (int)liveTempData._medleyVocalBonusPercent;
					_paramScale2 += (int)liveTempData._medleyDanceBonusPercent;
					_paramScale3 += (int)liveTempData._medleyVisualBonusPercent;
				}

				// The scaled value is truncated to an int before halving and rounding up. Example:
				// 3001 with a matching attribute is 3001*1.3 = 3901.3, truncated to 3901, then
				// ceil(1950.5) = 1951 is added.
				_baseParam1 = (int)(_baseParam1 * ((100 + _paramScale1) / 100.0f));
				_baseParam2 = (int)(_baseParam2 * ((100 + _paramScale2) / 100.0f));
				_baseParam3 = (int)(_baseParam3 * ((100 + _paramScale3) / 100.0f));

				// HPは関係無し
				_returnValue[1] += Mathf.CeilToInt(_baseParam1 * 0.5f);
				_returnValue[2] += Mathf.CeilToInt(_baseParam2 * 0.5f);
				_returnValue[3] += Mathf.CeilToInt(_baseParam3 * 0.5f);

			}
			return _returnValue;
		}

		#region 今プレイ可能な曲のみを取得,ダウンロードチェック
		/// <summary>
		/// 今プレイ可能な曲のみを取得
		/// </summary>
		/// <returns>今プレイ可能な曲の配列</returns>
		public static List<WorkLiveData.LiveData> GetAndUpdatePlayableLiveList()
		{
			// Scans every work live with release type ON_LIVE_START or BY_STORY and keeps it when
			// any difficulty is playable, then sorts by GetSort. As a side effect, a LOCK
			// difficulty whose open condition is met is set to NEW, so callers such as IsLiveNew
			// see freshly unlocked difficulties.
			List<WorkLiveData.LiveData> _returnValue = new List<WorkLiveData.LiveData>();

			TempData.LiveTempData _liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			foreach (KeyValuePair<int, WorkLiveData.LiveData> _pair in SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary)
			{
				if (_pair.Value.GetReleaseType() == (int)LiveDefine.eLiveReleaseType.ON_LIVE_START
					|| _pair.Value.GetReleaseType() == (int)LiveDefine.eLiveReleaseType.BY_STORY)
				{
					// プレイ可能と判定されたら下記を行う
					bool _isPlayable = false;


					// When every difficulty already counts as playable, the per-difficulty checks
					// and the LOCK to NEW updates are skipped entirely for this live.
					if (_pair.Value.IsAllDifficultyPlayable())
					{
						_isPlayable = true;
					}
					else
					{
						// その曲が全難易度プレイ不可の場合のチェック
						WorkLiveDetailData.LiveDetailData[] _liveDetailDatas = _pair.Value.GetLiveDetailDataList();
						for (int i = 0; i < _liveDetailDatas.Length; i++)
						{
							// Missing difficulties are held as null in the array and are skipped.
							if (_liveDetailDatas[i] == null)
							{
								continue;
							}

							// ツアーの除外曲は含めない
							if (_liveTemp._tourExcludeLiveIdList != null && _liveTemp._tourExcludeLiveIdList.Contains(_liveDetailDatas[i].GetLiveDataId()))
							{
								continue;
							}

							// A NEW or CLEAR difficulty is playable as it is; continue still
							// checks the other difficulties so their locks can be lifted.
							if ((int)_liveDetailDatas[i].status == (int)LiveDefine.eLiveDifficultyStatus.NEW || (int)_liveDetailDatas[i].status == (int)LiveDefine.eLiveDifficultyStatus.CLEAR)
							{
								_isPlayable = true;
								continue;
							}
							// The open value's meaning depends on the category: a story detail id
							// for FINISH_STORY, a live detail id for CLEAR_LIVE, a level for
							// PRODUCER_LEVEL and a rank id for PRODUCER_RANK.
							int _openCategory = _liveDetailDatas[i].GetOpenCategory();
							int _openValue = _liveDetailDatas[i].GetOpenValue();
							// 全国ライブ選曲可能条件
							if (_openCategory == ( int )LiveDefine.eOpenCategory.ALWAYS)
							{
								_isPlayable = true;
								// 初めてアンロックした場合
								if ((int)_liveDetailDatas[i].status == (int)LiveDefine.eLiveDifficultyStatus.LOCK)
								{
									_liveDetailDatas[i].status = (int)LiveDefine.eLiveDifficultyStatus.NEW;
								}
							}
							// ストーリー条件達成
							else if (_openCategory == ( int )LiveDefine.eOpenCategory.FINISH_STORY)
							{
								// A story id absent from the work data leaves the difficulty
								// locked rather than throwing.
								if (SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail.ContainsKey(_openValue))
								{
									WorkStoryData.StoryDetailData _workStoryDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail[_openValue];
									if (_workStoryDetailData != null)
									{
										if (_workStoryDetailData.status == StoryDefine.STATUS.FINISH)
										{
											_isPlayable = true;
											// 初めてアンロックした場合
											if ((int)_liveDetailDatas[i].status == (int)LiveDefine.eLiveDifficultyStatus.LOCK)
											{
												_liveDetailDatas[i].status = (int)LiveDefine.eLiveDifficultyStatus.NEW;
											}
										}
									}
								}
							}
							// ライブクリア条件達成
							else if (_openCategory == ( int )LiveDefine.eOpenCategory.CLEAR_LIVE)
							{
								if (SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.ContainsKey(_openValue))
								{
									WorkLiveDetailData.LiveDetailData _workLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[_openValue];
									if ((int)_workLiveDetailData.status == (int)LiveDefine.eLiveDifficultyStatus.CLEAR)
									{
										_isPlayable = true;
										// 初めてアンロックした場合
										if ((int)_liveDetailDatas[i].status == (int)LiveDefine.eLiveDifficultyStatus.LOCK)
										{
											_liveDetailDatas[i].status = (int)LiveDefine.eLiveDifficultyStatus.NEW;
										}
									}
								}
							}
							else if (_openCategory == (int)LiveDefine.eOpenCategory.PRODUCER_LEVEL)
							{
								//プロデューサーレベル
								if ((int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.level >= _openValue)
								{
									// A level equal to the open value counts as reached, so level
									// 20 against an open value of 20 unlocks the difficulty.
									_isPlayable = true;
									if ((int)_liveDetailDatas[i].status == (int)LiveDefine.eLiveDifficultyStatus.LOCK)
									{
										_liveDetailDatas[i].status = (int)LiveDefine.eLiveDifficultyStatus.NEW;
									}
								}
							}
							else if (_openCategory == (int)LiveDefine.eOpenCategory.NONE)
							{
								// NONE has no open condition, so a locked difficulty of this
								// category never becomes playable here.
								continue;
							}
							else if (_openCategory == (int)LiveDefine.eOpenCategory.PRODUCER_RANK)
							{
								// Ranks are compared by each rank's master condition value, not by
								// rank id; if either rank is missing from master data the
								// difficulty stays locked.
								MasterUserRank _masterUserRank = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserRank;
								MasterUserRank.UserRank _userRank = _masterUserRank.Get((int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.producerRank);
								MasterUserRank.UserRank _openUserRank = _masterUserRank.Get(_openValue);
								if (_userRank != null && _openUserRank != null)
								{
									if (_userRank.condition >= _openUserRank.condition)
									{
										_isPlayable = true;
										// 初めてアンロックした場合
										if ((int)_liveDetailDatas[i].status == (int)LiveDefine.eLiveDifficultyStatus.LOCK)
										{
											_liveDetailDatas[i].status = (int)LiveDefine.eLiveDifficultyStatus.NEW;
										}
									}
								}
							}
						}
					}
					// The playability test and the LOCK to NEW writes happen before this filter,
					// so a live skipped here may still have had difficulties switched to NEW.
					if (_isPlayable)
					{
						// ピニャ・コラーダが選曲不可能な場合は除外する
						if (LiveUtils.IsPinyaRequestLiveId(_pair.Value.GetId()) && !LiveUtils.IsPinyaRandomSelectEnabled())
						{
							continue;
						}

						_returnValue.Add(_pair.Value);
					}
				}
			}
			// リストをソート
			_returnValue.Sort((x, y) =>
			{
				if (x.GetSort() < y.GetSort())
				{
					return -1;
				}
				else
				{
					return 0;
				}
			});
			return _returnValue;
		}


		/// <summary>
		/// ツアー用のプレイ可能なライブ詳細を返す。
		/// 返す前にチャレンジで遊べるかどうかの判定も行う。
		/// </summary>
		/// <returns>The playable live detail list for tour.</returns>
		public static List<WorkLiveDetailData.LiveDetailData> GetPlayableLiveDetailListForTour(int minLevel, int maxLevel)
		{
			// Returns tour difficulties from the tour live list in TempData that are released,
			// unlocked, within [minLevel, maxLevel] and not excluded; MASTER_PLUS is kept only for
			// the current tour event's live. Unlike GetAndUpdatePlayableLiveList, nothing is
			// unlocked here; a LOCK status simply excludes the difficulty.
			List<WorkLiveDetailData.LiveDetailData> _returnValue = new List<WorkLiveDetailData.LiveDetailData>();

			TempData.LiveTempData _liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// A bound of 0 means unset: minLevel 0 becomes 5 and maxLevel 0 becomes 30, so (0, 0)
			// selects levels 5 through 30 inclusive.
			if (minLevel == 0)
			{
				minLevel = 5;
			}
			if (maxLevel == 0)
			{
				maxLevel = 30;
			}

			// -1 is kept when there is no tour user data or no tour master entry, and MASTER_PLUS
			// difficulties are then compared against -1.
			int _eventLiveId = -1;
			if (SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData != null)
			{
				int _eventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData.eventId;
				MasterTourData.TourData _tourData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourData.Get(_eventId);
				if (_tourData != null)
				{
					_eventLiveId = (int)_tourData.eventLiveId;
				}
			}

			// Reads the tour live list directly; a null list throws here, unlike GetTourLiveData
			// which checks for null.
			List<WorkLiveData.LiveData> _tourWorkLiveDataList = _liveTemp.tourWorkLiveDataList;

			for (int i = 0; i < _tourWorkLiveDataList.Count; i++)
			{
				if (_tourWorkLiveDataList[i].GetReleaseType() == (int)LiveDefine.eLiveReleaseType.ON_LIVE_START
					|| _tourWorkLiveDataList[i].GetReleaseType() == (int)LiveDefine.eLiveReleaseType.BY_STORY)
				{
					WorkLiveDetailData.LiveDetailData[] _liveDetailDatas = _tourWorkLiveDataList[i].GetLiveDetailDataList();
					for (int j = 0; j < _liveDetailDatas.Length; j++)
					{
						if (_liveDetailDatas[j] == null)
						{
							continue;
						}

						// イベント曲以外はツアー曲に出ないようにする
						if ((int)_liveDetailDatas[j].GetDifficultyType() == (int)LiveDefine.eLiveDifficulty.MASTER_PLUS
							&& _eventLiveId != _liveDetailDatas[j].GetLiveDataId())
						{
							continue;
						}

						// ツアーの除外曲は含めない
						if (_liveTemp._tourExcludeLiveIdList != null && _liveTemp._tourExcludeLiveIdList.Contains(_liveDetailDatas[j].GetLiveDataId()))
						{
							continue;
						}

						// レベル条件判定
						if (minLevel > _liveDetailDatas[j].GetMusicLevel() || maxLevel < _liveDetailDatas[j].GetMusicLevel()
							// ツアーチャレンジをクリアしていなかったらダメー
							|| (int)_liveDetailDatas[j].status == (int)LiveDefine.eLiveDifficultyStatus.LOCK)
						{
							continue;
						}

						_returnValue.Add(_liveDetailDatas[j]);
					}
				}
			}

			return _returnValue;
		}

		/// <summary>
		/// Returns unlocked difficulties below HARD from released tour lives whose live data id is
		/// in trendList; level bounds and the exclude list are not applied.
		/// </summary>
		public static List<WorkLiveDetailData.LiveDetailData> GetTrendLiveDebutListForTour(List<int> trendList)
		{
			List<WorkLiveDetailData.LiveDetailData> _returnValue = new List<WorkLiveDetailData.LiveDetailData>();

			TempData.LiveTempData _liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			List<WorkLiveData.LiveData> _tourWorkLiveDataList = _liveTemp.tourWorkLiveDataList;

			for (int i = 0; i < _tourWorkLiveDataList.Count; i++)
			{
				if (_tourWorkLiveDataList[i].GetReleaseType() == (int)LiveDefine.eLiveReleaseType.ON_LIVE_START
					|| _tourWorkLiveDataList[i].GetReleaseType() == (int)LiveDefine.eLiveReleaseType.BY_STORY)
				{
					WorkLiveDetailData.LiveDetailData[] _liveDetailDatas = _tourWorkLiveDataList [i].GetLiveDetailDataList();
					for (int j = 0; j < _liveDetailDatas.Length; j++)
					{
						if (_liveDetailDatas[j] == null)
						{
							continue;
						}

						// Relies on enum order: HARD and every difficulty declared after it are
						// skipped.
						if ( (int)_liveDetailDatas[j].GetDifficultyType() >= (int)LiveDefine.eLiveDifficulty.HARD ) {
							continue;
						}

						// ツアーチャレンジをクリアしていなかったらダメー
						if ((int)_liveDetailDatas[j].status == (int)LiveDefine.eLiveDifficultyStatus.LOCK)
						{
							continue;
						}

						// TREND
						if ( trendList.Contains(_liveDetailDatas[j].GetLiveDataId())) {
							_returnValue.Add(_liveDetailDatas[j]);
						}
					}
				}
			}

			return _returnValue;
		}
		/// <summary>
		/// ライブ詳細IDからワーク状のライブデータを作成し取得する
		/// </summary>
		/// <param name="liveDetailId">ライブ詳細ID</param>
		/// <returns>指定IDのワークライブデータ</returns>
		public static WorkLiveData.LiveData GetWorkLiveDataFromLiveDetailId(int liveDetailId)
		{
			// Indexer lookup: an unknown liveDetailId throws KeyNotFoundException, while a detail
			// whose live is absent from live data returns null.
			WorkLiveDetailData.LiveDetailData _workLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[liveDetailId];
			if (SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary.ContainsKey(_workLiveDetailData.GetLiveDataId()))
			{
				return SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[_workLiveDetailData.GetLiveDataId()];
			}
			return null;
		}
		/// <summary>
		/// ライブIDからワーク状の詳細ライブデータを作成し取得する
		/// </summary>
		/// <param name="liveId">ライブid</param>
		/// <param name="difficultyType">難易度</param>
		/// <returns>難易度に一致するライブ</returns>
		public static WorkLiveDetailData.LiveDetailData GetWorkLiveDetailDataFromLiveId(int liveId, LiveDefine.eLiveDifficulty difficultyType)
		{
			// Throws for an unknown liveId; the difficulty lookup itself is delegated to the live.
			WorkLiveData.LiveData _workLiveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[liveId];
			return _workLiveData.GetLiveDetailData(difficultyType);
		}
		#endregion

		public static void OpenLiveByTime()
		{
			// Syncs work live data with the date windows in master data's dayUpdateList using
			// server time: a live whose start has passed is added if absent, and a live whose end
			// has passed is removed. Lives with a nonzero spType or an Event or Tour event type
			// are skipped, as are lives already present whose status is not DATA_LOST.
			List<MasterLiveData.LiveData> _masterLiveDataList = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dayUpdateList;
			long _serverTime = TimeUtil.GetServerTimeStamp();
			WorkDataManager _workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

			for (int i = 0; i < _masterLiveDataList.Count; i++)
			{
				if (_masterLiveDataList[i].spType != 0 || (int)_masterLiveDataList[i].eventType == (int)GameDefine.eEventType.Event || (int)_masterLiveDataList[i].eventType == (int)GameDefine.eEventType.Tour)
				{
					continue;
				}

				//既に格納されていたらスキップ
				if (_workDataManager.liveData.dicitionary.ContainsKey(_masterLiveDataList[i].id))
				{
					// Only DATA_LOST entries go on to the date checks; since the add below
					// requires the id to be absent, such entries can be removed by an expired end
					// date but are not re-added.
					if ((int)_workDataManager.liveData.dicitionary[_masterLiveDataList[i].id].playableStatus != (int)LiveDefine.eLiveDataPlayableStatus.DATA_LOST)
					{
						continue;
					}
				}
				// 日時開始判定
				if (_masterLiveDataList[i].startDate != string.Empty)
				{
					// Start and end checks are independent, so a live whose whole window lies
					// before server time is added and then removed in the same pass.
					long _openUnixTime = TimeUtil.ToUnixTime(_masterLiveDataList[i].startDate);
					// ライブが開始しているかどうか
					if (_openUnixTime < _serverTime && !_workDataManager.liveData.dicitionary.ContainsKey(_masterLiveDataList[i].id))
					{
						_workDataManager.liveData.AddLiveData(_masterLiveDataList[i].id);
					}
				}
				// 日時終了判定
				if (_masterLiveDataList[i].endDate != string.Empty)
				{
					long _closeUnixTime = TimeUtil.ToUnixTime(_masterLiveDataList[i].endDate);
					// Strict comparison: an end time equal to the server time keeps the live.
					if (_closeUnixTime < _serverTime)
					{
						if (_workDataManager.liveData.dicitionary.ContainsKey(_masterLiveDataList[i].id))
						{
							_workDataManager.liveData.dicitionary.Remove(_masterLiveDataList[i].id);
						}
					}
				}
			}
		}

		/// <summary>
		/// 録音スタジオのライブ情報リストを取得
		/// </summary>
		/// <returns></returns>
		public static List<WorkLiveData.LiveData> GetSoundBoothList()
		{
			// Builds the sound booth list from two sources: lives rewarded by room items, kept
			// once each, and lives with at least one played difficulty whose master release type
			// is ON_LIVE_START, excluding MASTER_PLUS of normal lives. Returns null, not an empty
			// list, when live detail master data is not loaded. Results are sorted by GetSort and
			// collapsed so one live per music id remains on the played path.
			List<WorkLiveData.LiveData> _returnValue = new List<WorkLiveData.LiveData>();
			if (SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail == null)
			{
				return null;
			}
			Dictionary<int, MasterLiveDetail.LiveDetail> _liveDetailDictionary = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary;
			Dictionary<int, WorkLiveDetailData.LiveDetailData> _workLiveDetailDictionary = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary;
			Dictionary<int, WorkLiveData.LiveData> _workLiveDictionary = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary;

			// Room items rewarding LiveData supply live ids that are listed without any play
			// record.
			Dictionary<int, MasterRoomItem.RoomItem> _roomItemDic = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetAllData();
			List<int> _gettableLiveIds = new List<int>();
			List<WorkLiveData.LiveData> _resultLiveIds = new List<WorkLiveData.LiveData>();
			List<int> _tempList = new List<int>();
			foreach(int key in _roomItemDic.Keys)
			{
				if(_roomItemDic[key].rewardType != GameDefine.eRewardType.LiveData)
				{
					continue;
				}
				_gettableLiveIds.Add(_roomItemDic[key].rewardID);
			}
			foreach (int key in _liveDetailDictionary.Keys)
			{
				// Iterates detail ids, so a live with several difficulties is visited several
				// times; _tempList stops it being added twice.
				int _liveId = _liveDetailDictionary[key].liveDataId;
				if (LiveUtils.IsPinyaRequestLiveId(_liveId))
				{
					continue;
				}

				// レベルカードで解禁される楽曲
				if (_gettableLiveIds.Contains(_liveId))
				{
					WorkLiveData.LiveData _workLiveData;
					if (_workLiveDictionary.ContainsKey(_liveId))
					{
						_workLiveData = _workLiveDictionary[_liveId];
					}
					else
					{
						// A live with no work entry gets a fresh LiveData built from its id so it
						// can still be listed.
						_workLiveData = new WorkLiveData.LiveData();
						_workLiveData.SetId(_liveId, true, false);
					}
					if (_tempList.Contains(_liveId))
					{
						continue;
					}
					_tempList.Add(_liveId);
					_returnValue.Add(_workLiveData);
					continue;
				}

				// Lives not rewarded by room items need a work detail entry for this difficulty to
				// count as played.
				if (!_workLiveDetailDictionary.ContainsKey(key))
				{
					continue;
				}

				// 1回プレイしているライブを取得
				if (_workLiveDetailDictionary[key].playNumber > 0)
				{
					// リリースタイプがライブ開始時以外はスルー
					MasterLiveData.LiveData _masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[_liveId];
					// Release type is read from master data, so a live id missing from the master
					// lookup above throws.
					if( (int)_masterLiveData.releaseType != (int)LiveDefine.eLiveReleaseType.ON_LIVE_START)
					{
						continue;
					}
					// 通常ライブのMASTER+はスルー
					if( (int)_workLiveDetailDictionary[key].GetDifficultyType() == (int)LiveDefine.eLiveDifficulty.MASTER_PLUS
						&& (int)_masterLiveData.eventType == (int)GameDefine.eEventType.Normal )
					{
						continue;
					}

					WorkLiveData.LiveData _workLiveData;
					if (_workLiveDictionary.ContainsKey(_liveId))
					{
						_workLiveData = _workLiveDictionary[_liveId];
					}
					else
					{
						_workLiveData = new WorkLiveData.LiveData();
						_workLiveData.SetId(_liveId, true, false);
					}
					if (_tempList.Contains(_liveId))
					{
						continue;
					}
					// For a live sharing a music id with an earlier entry, the lower live id wins:
					// an earlier entry with a higher id is removed now, otherwise this new entry
					// is queued in _resultLiveIds and removed after sorting. Example: id 20
					// arriving after id 10 of the same music leaves 10; id 20 arriving after id 30
					// leaves 20.
					for(int i = 0; i < _returnValue.Count; ++i)
					{
						if(_returnValue[i].GetMusicId() != _workLiveData.GetMusicId())
						{
							continue;
						}
						if(_returnValue[i].GetId() > _workLiveData.GetId())
						{
							_returnValue.RemoveAt(i);
						}
						else
						{
							// 残骸2つ必要なので格納
							_resultLiveIds.Add(_workLiveData);
						}
					}
					_tempList.Add(_liveId);
					_returnValue.Add(_workLiveData);

					// ミライのつばさ対策
					if (_liveId == 50)
					{
						// Live 50 also pulls in live 510 as a freshly built entry, once only,
						// without the music id comparison above.
						_liveId = 510;
						if (_tempList.Contains(_liveId))
						{
							continue;
						}
						_workLiveData = new WorkLiveData.LiveData();
						_workLiveData.SetId(_liveId, true, false);
						_tempList.Add(_liveId);
						_returnValue.Add(_workLiveData);
					}
				}
			}
			// リストをソート
			_returnValue.Sort((x, y) =>
			{
				if (x.GetSort() < y.GetSort())
				{
					return -1;
				}
				else
				{
					return 0;
				}
			});
			// Entries queued during the music id check are removed only after sorting, matched by
			// reference.
			if(_resultLiveIds.Count > 0)
			{
				for(int i = 0; i < _resultLiveIds.Count; i++)
				{
					_returnValue.Remove(_resultLiveIds[i]);
				}
			}
			return _returnValue;
		}

		/// <summary>
		/// ライブに新曲があるかどうか
		/// </summary>
		/// <returns></returns>
		public static ObscuredBool IsLiveNew()
		{
			// True when any playable live has a NEW difficulty that was never played. It calls
			// GetAndUpdatePlayableLiveList, so checking also turns newly satisfied LOCK
			// difficulties into NEW, which this loop can then report.
			List<WorkLiveData.LiveData> _playableLiveList = GetAndUpdatePlayableLiveList();
			for (int i = 0; i < _playableLiveList.Count; i++)
			{
				WorkLiveDetailData.LiveDetailData[] _workLiveDetailData = _playableLiveList[i].GetLiveDetailDataList();
				for (int j = 0; j < _workLiveDetailData.Length; j++)
				{
					if (_workLiveDetailData[j] == null)
					{
						continue;
					}
					if ((int)_workLiveDetailData[j].status == (int)LiveDefine.eLiveDifficultyStatus.NEW && _workLiveDetailData[j].playNumber == 0)
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// ストーリーに新曲があるかどうか
		/// </summary>
		/// <returns></returns>
		public static ObscuredBool IsStoryNew()
		{
			// True whenever the work story data holds at least one entry in its new story list.
			bool _isNew = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.newStoryList.Count > 0;
			return _isNew;
		}
		/// <summary>
		/// ルームに新ネタがあるかどうか
		/// </summary>
		/// <returns></returns>
		public static ObscuredBool IsRoomNew()
		{
			// Short-circuits on the first reason for a room badge: shop items new at server time,
			// received likes, unheard music, finished level-up, a receivable delivery box, ticket
			// board reward or gift.
			WorkRoomData _workRoomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
			
			// Reloads the local room save before the checks that read it, so they see stored data
			// rather than whatever was held in memory.
			SingletonMonoBehaviour<LocalData>.instance.roomSaveData.Load();
			
			if (_workRoomData.CheckRoomShopNewTime(TimeUtil.GetServerTimeStamp()))
			{
				return true;
			}
			// いいねを受け取っていない場合
			if (_workRoomData.likeInfo.liked_count > 0)
			{
				return true;
			}
			// 新曲 再生していない場合
			if (!SingletonMonoBehaviour<LocalData>.instance.roomSaveData.IsAlreadyLookedAllMusic())
			{
				return true;
			}

			// レベルアップが完了している場合
			if (SingletonMonoBehaviour<LocalData>.instance.roomSaveData.IsLevelupComplete())
			{
				return true;
			}
			// 宅配BOXが受け取れる場合
			if (SingletonMonoBehaviour<LocalData>.instance.roomSaveData.IsReceiveDeliveryBox())
			{
				return true;
			}

			// チケットボードが受け取れる場合
			if (SingletonMonoBehaviour<LocalData>.instance.roomSaveData.IsReceiveTicketBoard())
			{
				return true;
			}

			// プレゼント未受け取りの場合
			if (SingletonMonoBehaviour<LocalData>.instance.roomSaveData.IsReceiveGift())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// リーダー情報を返す
		/// </summary>
		public static WorkCardData.CardData GetLeaderCardData()
		{
			// The result depends only on the leader serial id in user data and the card looked up
			// by that serial.
			int _leaderSerial = 0;
			WorkCardData _workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
			WorkUserData _workUserData = SingletonMonoBehaviour<WorkDataManager>.instance.userData;
			_leaderSerial = _workUserData.userData.leaderSerialId;
			return _workCardData.GetCardDataWithSerial(_leaderSerial);
		}

		/// <summary>
		/// メインユニットの使用者(おうちユニット、お気に入りカード)を返す
		/// </summary>
		public static WorkCardData.CardData GetFavoriteCardData()
		{
			// Prefers the home favorite's first slot when that serial is positive; a missing home
			// favorite or a 0 there falls back to the main unit's CENTER slot.
			WorkUnitData.UnitData _unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.GetMainUnit();
			WorkFavoriteData.FavoriteData _workFavoriteData = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.GetHomeUnit();
			WorkCardData _cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
			if (_workFavoriteData != null && _workFavoriteData.GetUnitSerial(0) > 0)
			{
				return _cardData.GetCardDataWithSerial(_workFavoriteData.GetUnitSerial(0));
			}
			return _cardData.GetCardDataWithSerial(_unitData.GetUnitSerial((int)WorkUnitData.eUnitData.CENTER));
		}

		/// <summary>
		/// Computes one party member's [hp, vocal, dance, visual] for an event party. Scales start
		/// at 100 percent and gain the 30 point song attribute bonus, an optional center leader
		/// skill boost, room effects in tenths of a percent and a position bonus from the event
		/// deck; HP is scaled only by the skill. Each result is base * scale / 100 rounded up.
		/// </summary>
		public static ObscuredInt[] GetEventPartyParameter(int eventId, int musicType, int position, TempData.LiveTempData.PartyUserInfo partyUserInfo, int[] attributeNumArray, bool isCenterSkill = false)
		{
			WorkCardData.CardData cardData = partyUserInfo.cardData;

			// ボーナス計算
			ObscuredInt[] returnValue = new ObscuredInt[]{0, 0, 0, 0};
			float vocalScale = 100.0f;
			float danceScale = 100.0f;
			float visualScale = 100.0f;
			float hpScale = 100.0f;
			// ソング属性ボーナス
			int _attributeScale = (int)cardData.GetAttribute();
			// A MIX song gives the 30 point bonus to any card.
			if (musicType == _attributeScale || musicType == (int)GameDefine.eAttributeType.ATTRIBUTE_MIX)
			{
				vocalScale += 30;
				danceScale += 30;
				visualScale += 30;
			}
			// ベースパラメータ取得
			int basicVocal = (int)cardData.GetParam(1);
			int basicDance = (int)cardData.GetParam(2);
			int basicVisual = (int)cardData.GetParam(3);
			// Param index 0 is HP and 1 to 3 are vocal, dance and visual, the same order as the
			// returned array.
			int basicHp = (int)cardData.GetParam(0);
			// リーダースキル
			if (isCenterSkill)
			{
				// 1000 is the neutral per-mille rate; after the multiply below it becomes 1.0, so
				// the skill's up value applies unchanged when no boost row matches.
				float boostRate = 1000.0f;


				// リーダースキル上昇値
				if (cardData.leaderSkillData != null)
				{
					MasterLeaderSkillBoostRate masterLeaderSkillBoostRate = SingletonMonoBehaviour<MasterDataManager>.instance.masterLeaderSkillBoostRate;

					// Boost rows are keyed by 1-based position and by rarity as returned by
					// StageUtil.GetNoPlusRarity; the first row matching the leader skill id and
					// rarity wins. Example: a row with boostRate 1500 makes boostRate 1.5, so an
					// up value of 30 adds RoundToInt(45) = 45 points.
					int pos = position + 1;
					int rarity = StageUtil.GetNoPlusRarity( (int)cardData.GetRarity() );
					List<MasterLeaderSkillBoostRate.LeaderSkillBoostRate> results = masterLeaderSkillBoostRate.GetListWithPositionOrderByPositionAsc(pos);
					MasterLeaderSkillBoostRate.LeaderSkillBoostRate resultData = null;
					for( int i = 0; i < results.Count; i++ )
					{
						if( (int)results[i].leaderSkillId == cardData.leaderSkillData.GetId() && (int)results[i].rarity == rarity )
						{
							resultData = results[i];
							break;
						}
					}
					if( resultData != null )
					{
						boostRate = (int)resultData.boostRate;
					}
				}

				boostRate *= 0.001f;


				// 一般スキルと特技スキルの条件判定
				if (cardData.specialLeaderSkillData != null)
				{
					// The special leader skill takes precedence; the ordinary leader skill is only
					// checked when the card has no special one. The boost rate found above is
					// matched by the ordinary leader skill id and is applied to whichever skill is
					// used here.
					int needCute = (int)cardData.specialLeaderSkillData.GetNeedCute();
					int needCool = (int)cardData.specialLeaderSkillData.GetNeedCool();
					int needPassion = (int)cardData.specialLeaderSkillData.GetNeedPassion();
					// A requirement of 6 is lowered to 5, and only for the first of cute, cool,
					// passion that equals 6. Example: needs (6, 0, 0) become (5, 0, 0), so five
					// cute members satisfy it.
					if (needCute == 6)
					{
						needCute--;
					}
					else if (needCool == 6)
					{
						needCool--;
					}
					else if (needPassion == 6)
					{
						needPassion--;
					}

					
					bool isSpecialSkillAvailable = false;
					// attributeNumArray is the caller's per-attribute member count; every
					// requirement must be met at once.
					if (attributeNumArray[(int)LiveDefine.eAttributeIndex.CUTE] >= needCute
						&& attributeNumArray[(int)LiveDefine.eAttributeIndex.COOL] >= needCool
						&& attributeNumArray[(int)LiveDefine.eAttributeIndex.PASSION] >= needPassion)
					{
						isSpecialSkillAvailable = true;
					}


					// 特技の発動判定
					if (isSpecialSkillAvailable
					    && cardData.specialLeaderSkillData.GetSkillType() == (int)GameDefine.eLeaderSkillType.Boost)
					{
						// スキル発動可能
						if (_attributeScale == (int)cardData.specialLeaderSkillData.GetTargetAttribute() 
						    ||cardData.specialLeaderSkillData.GetTargetAttribute() == (int)GameDefine.eAttributeType.ATTRIBUTE_MIX) {
							
							// The target attribute is compared with this card's own attribute, so
							// the boost applies only to a matching card unless the skill targets
							// MIX.
							switch ((GameDefine.eLeaderSkillTargetParam)(int)cardData.specialLeaderSkillData.GetTargetParam())
							{
								case GameDefine.eLeaderSkillTargetParam.Hp:
									// Rounded to whole percentage points after multiplying by the
									// boost rate.
									hpScale += Mathf.RoundToInt((int)cardData.specialLeaderSkillData.GetUpValue() * boostRate);
									break;
								case GameDefine.eLeaderSkillTargetParam.Vocal:
									vocalScale += Mathf.RoundToInt((int)cardData.specialLeaderSkillData.GetUpValue() * boostRate);
									break;
								case GameDefine.eLeaderSkillTargetParam.Dance:
									danceScale += Mathf.RoundToInt((int)cardData.specialLeaderSkillData.GetUpValue() * boostRate);
									break;
								case GameDefine.eLeaderSkillTargetParam.Visual:
									visualScale += Mathf.RoundToInt((int)cardData.specialLeaderSkillData.GetUpValue() * boostRate);
									break;
								case GameDefine.eLeaderSkillTargetParam.AllParam:
									vocalScale += Mathf.RoundToInt((int)cardData.specialLeaderSkillData.GetUpValue() * boostRate);
									danceScale += Mathf.RoundToInt((int)cardData.specialLeaderSkillData.GetUpValue() * boostRate);
									visualScale += Mathf.RoundToInt((int)cardData.specialLeaderSkillData.GetUpValue() * boostRate);
									break;
							}
						}
					}
				}
				else if (cardData.leaderSkillData != null)
				{

					// Same requirement handling and switch as the special skill branch, using the
					// ordinary leader skill data.
					int needCute = (int)cardData.leaderSkillData.GetNeedCute();
					int needCool = (int)cardData.leaderSkillData.GetNeedCool();
					int needPassion = (int)cardData.leaderSkillData.GetNeedPassion();
					if (needCute == 6)
					{
						needCute--;
					}
					else if (needCool == 6)
					{
						needCool--;
					}
					else if (needPassion == 6)
					{
						needPassion--;
					}
					
					
					bool isSpecialSkillAvailable = false;
					if (attributeNumArray[(int)LiveDefine.eAttributeIndex.CUTE] >= needCute
					    && attributeNumArray[(int)LiveDefine.eAttributeIndex.COOL] >= needCool
					    && attributeNumArray[(int)LiveDefine.eAttributeIndex.PASSION] >= needPassion)
					{
						isSpecialSkillAvailable = true;
					}
					
					
					// 特技の発動判定
					if (isSpecialSkillAvailable
					    && cardData.leaderSkillData.GetSkillType() == (int)GameDefine.eLeaderSkillType.Boost)
					{
						// スキル発動可能
						if (_attributeScale == (int)cardData.leaderSkillData.GetTargetAttribute() 
						    ||cardData.leaderSkillData.GetTargetAttribute() == (int)GameDefine.eAttributeType.ATTRIBUTE_MIX) {
							switch ((GameDefine.eLeaderSkillTargetParam)(int)cardData.leaderSkillData.GetTargetParam())
							{
								case GameDefine.eLeaderSkillTargetParam.Hp:
									hpScale += Mathf.RoundToInt((int)cardData.leaderSkillData.GetUpValue() * boostRate);
									break;
								case GameDefine.eLeaderSkillTargetParam.Vocal:
									vocalScale += Mathf.RoundToInt((int)cardData.leaderSkillData.GetUpValue() * boostRate);
									break;
								case GameDefine.eLeaderSkillTargetParam.Dance:
									danceScale += Mathf.RoundToInt((int)cardData.leaderSkillData.GetUpValue() * boostRate);
									break;
								case GameDefine.eLeaderSkillTargetParam.Visual:
									visualScale += Mathf.RoundToInt((int)cardData.leaderSkillData.GetUpValue() * boostRate);
									break;
								case GameDefine.eLeaderSkillTargetParam.AllParam:
									vocalScale += Mathf.RoundToInt((int)cardData.leaderSkillData.GetUpValue() * boostRate);
									danceScale += Mathf.RoundToInt((int)cardData.leaderSkillData.GetUpValue() * boostRate);
									visualScale += Mathf.RoundToInt((int)cardData.leaderSkillData.GetUpValue() * boostRate);
									break;
							}
						}
					}
				}

			}

			// 各パラメータボーナス
			vocalScale += (int)partyUserInfo.roomEffectVocal / 10.0f;
			// Room effects, like the vocal one above, are in tenths of a percent: a room effect of
			// 25 adds 2.5 percentage points.
			danceScale += (int)partyUserInfo.roomEffectDance / 10.0f;
			visualScale += (int)partyUserInfo.roomEffectVisual / 10.0f;

			// HPイベントボーナス
			basicHp = Mathf.CeilToInt(basicHp * hpScale * 0.01f);

			TempData.EventDeckData eventDeckData = SingletonMonoBehaviour<TempData>.instance.eventDeckData;


			// Support rows for this event give HP ranges; HP has already been scaled above, so the
			// boosted HP decides the row.
			List<MasterLeaderBoostRate.LeaderBoostRate> leaderBoostRateList = SingletonMonoBehaviour<MasterDataManager>.instance.masterLeaderBoostRate.GetLeaderBoostList(eventId);

			// Position 0 gets the center bonus on all three stats, positions 1 to 3 each boost one
			// stat, position 4 uses the HP-based support bonus, and any other position gets
			// nothing.
			switch (position)
			{
				case 0:
					vocalScale += eventDeckData.centerBonus;
					danceScale += eventDeckData.centerBonus;
					visualScale += eventDeckData.centerBonus;
					break;
				case 1:
					vocalScale += eventDeckData.singerBonus;
					break;
				case 2:
					danceScale += eventDeckData.dancerBonus;
					break;
				case 3:
					visualScale += eventDeckData.performerBonus;
					break;
				case 4:
					float supportBonus = 0;
					for(int i = 0; i < leaderBoostRateList.Count; i++)
					{
						if( (int)leaderBoostRateList[i].lifeMax >= basicHp && (int)leaderBoostRateList[i].lifeMin <= basicHp)
						{
							// boostRate is per mille with 1000 neutral, converted to percentage
							// points. Example: 1100 gives (1100 - 1000) * 0.1 = 10, so all three
							// stats gain 10 points; no matching range leaves 0.
							supportBonus = ((int)leaderBoostRateList[i].boostRate - 1000) * 0.1f;
							break;
						}
					}

					vocalScale += supportBonus;
					danceScale += supportBonus;
					visualScale += supportBonus;
					break;
				default:
					break;
			}

			// 基礎値(HPを除く) * スケール
			returnValue[0] =  basicHp;
			// Example: base vocal 5000 at a scale of 162.5 gives ceil(8125) = 8125.
			returnValue[1] =  Mathf.CeilToInt(basicVocal * vocalScale * 0.01f);
			returnValue[2] =  Mathf.CeilToInt(basicDance * danceScale * 0.01f);
			returnValue[3] =  Mathf.CeilToInt(basicVisual * visualScale * 0.01f);




			return returnValue;
		}

		public static ObscuredInt GetRehearsalTicketCount()
		{
			// Shorthand for GetItemCount with the rehearsal ticket id field.
			return GetItemCount(ID_REHEARSAL_TICKET);
		}
		
		/// <summary>
		/// Returns the held count for itemId, or 0 when the player has no entry for it, since
		/// TryGetValue then leaves the item reference null.
		/// </summary>
		public static ObscuredInt GetItemCount( int itemId ) {
			
			ObscuredInt itemCount = 0;
		
			WorkItemData _workItemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;
			WorkItemData.ItemData _itemData = null;
			_workItemData.dictionary.TryGetValue( itemId, out _itemData );
			if( _itemData != null )
			{
				itemCount = _itemData.num;
			}
			
			return itemCount;
		}
		
		/// <summary>
		/// Same lookup as GetItemCount, for a fixed item id.
		/// </summary>
		public static ObscuredInt GetMasterPlusTicketCount()
		{
			ObscuredInt itemCount = 0;
			
			WorkItemData _workItemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;
			WorkItemData.ItemData _itemData = null;
			_workItemData.dictionary.TryGetValue( 40011, out _itemData );
			if( _itemData != null )
			{
				itemCount = _itemData.num;
			}
			return itemCount;
		}

		/// <summary>
		/// Applies the onetime_story_id_list from a server response: ids known to the one-time
		/// story master are opened, those for which OpenStory returns true join the new story list,
		/// and all matched ids go to CreateOneTimeStoryData. A missing key changes nothing; a null
		/// value clears existing one-time story data. With liveResultAdd, those opened ids are also
		/// queued in the live result temp data unless their notice type is ADV_COMPLETE.
		/// </summary>
		public static void SetWorkOnetimeStoryIdList(LitJson.JsonData dataResponeData, bool liveResultAdd = false)
		{
			// ワンタイム
			if (dataResponeData.Keys.Contains("onetime_story_id_list"))
			{
				WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
				LitJson.JsonData onetimeStoryIdList = dataResponeData["onetime_story_id_list"];
				if (onetimeStoryIdList == null)
				{
					if (workDataManager.oneTimeStoryData != null)
					{
						workDataManager.oneTimeStoryData.list.Clear();
					}
					return;
				}
				int _onetimeStoryListCnt = onetimeStoryIdList.Count;

				MasterOnetimeStory _masterOnetimeStory = SingletonMonoBehaviour<MasterDataManager>.instance.masterOnetimeStory;
				Dictionary<int, MasterOnetimeStory.OnetimeStory>.ValueCollection contain = _masterOnetimeStory.dictionary.Values;
				// A set of master story ids gives constant-time membership checks while filtering
				// the response list; response ids not in the master are ignored.
				HashSet<int> _carolIdHashSet = new HashSet<int>();
				foreach (MasterOnetimeStory.OnetimeStory os in contain)
				{
					_carolIdHashSet.Add((int)os.storyId);
				}
				List<int> _addCarolIdList = new List<int>();
				for (int i = 0; i < _onetimeStoryListCnt; i++)
				{
					int carolId = onetimeStoryIdList[i].ToInt();
					if (_carolIdHashSet.Contains(carolId))
					{
						_addCarolIdList.Add(carolId);
						// Only when OpenStory returns true does the id go to the new story list
						// and the live result queue.
						if (workDataManager.storyData.OpenStory(carolId))
						{
							SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddNewStoryList(carolId);
							if (liveResultAdd)
							{
								MasterOnetimeStory.OnetimeStory _masterOnetimeStoryData = _masterOnetimeStory.GetWithStoryId(carolId);
								if (_masterOnetimeStoryData == null)
								{
									// Skips only the live result queueing; the story stays opened
									// and listed, and the id was already added to _addCarolIdList.
									continue;
								}
								if ((int)_masterOnetimeStoryData.noticeType == (int)OnetimeStoryDefine.onetimeStoryConditionType.ADV_COMPLETE)
								{
									continue;
								}
								SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId.Add(carolId);
							}
						}
					}
				}
				// Built from every matched id, not only the ones OpenStory returned true for.
				if (_addCarolIdList.Count > 0)
				{
					workDataManager.CreateOneTimeStoryData(_addCarolIdList);
				}

			}
		}

		/// <summary>
		/// ライブパラメータを計算して返す
		/// </summary>
		public static ObscuredInt GetBasicParameter( int unitNum, int musicType, int liveDetailId, EventDefine.eEventType eventType, EventDefine.eEventParameterType paramType = EventDefine.eEventParameterType.Total )
		{
			// Looks up the unit's cards by slot, with null for serials not in card data, and hands
			// them to CalcBasicParameter; an unknown unit number returns 0.
			WorkDataManager _workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			WorkUnitData.UnitData _unitData = null;
			WorkUnitData _workUnitData = _workDataManager.unitData;
			if (_workUnitData.dictionary.ContainsKey(unitNum))
			{
				_unitData = _workUnitData.dictionary[unitNum];
			}
			if (_unitData == null)
			{
				return 0;
			}


			List<WorkCardData.CardData> cardDataList = new List<WorkCardData.CardData>();

			WorkCardData _workCardData = _workDataManager.cardData;
			for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS; i++)
			{
				WorkCardData.CardData _cardData = null;
				if (_workCardData.ContainsSerialId(_unitData.GetUnitSerial(i)))
				{
					_cardData = _workCardData.GetCardDataWithSerial(_unitData.GetUnitSerial(i));
				}

				cardDataList.Add(_cardData);
			}

			return CalcBasicParameter(unitNum, cardDataList, musicType, liveDetailId, eventType, paramType);
		}
		
		/// <summary>
		/// Sums a unit's live parameter for paramType: each member's stat scaled by leader-skill
		/// boost, room percentage for its effective attribute and the 30 point song bonus, rounded
		/// up per stat, plus half of each supporter's stat from GetSupporterList. Total covers
		/// vocal, dance and visual only; HP is counted only when paramType is Hp, which also adds
		/// nothing from supporters. A liveDetailId of 0 gives 0 without reading the cards.
		/// </summary>
		public static ObscuredInt CalcBasicParameter( int unitId, List<WorkCardData.CardData> cardDataList, int musicType, int liveDetailId, EventDefine.eEventType eventType, EventDefine.eEventParameterType paramType = EventDefine.eEventParameterType.Total )
		{
			int _totalBasePlayParameter = 0;
			
			if (liveDetailId == 0)
			{
				return _totalBasePlayParameter;
			}
			
			TempData _tempData = SingletonMonoBehaviour<TempData>.instance;

			List<int> attributeList = new List<int>();

			// Slot 0 is the leader whose skill drives the attribute rewrite and boosts below.
			WorkCardData.CardData _leaderCard = null;
			for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS ; i++) 
			{
				WorkCardData.CardData _cardData = cardDataList[i];
				if (i == 0)
				{
					_leaderCard = _cardData;
				}
				attributeList.Add((int)_cardData.GetAttribute());
			}

			
			if (_leaderCard == null)
			{
				return _totalBasePlayParameter;
			}
			
			// 特技の補正を反映させる
			// リーダースキルによる属性の補正処理
			if (_leaderCard != null && _leaderCard.leaderSkillData != null)
			{
				int _loopCnt = 0;
				// lv3 rewrites the first 3 effective attributes to the leader's attribute and lv6
				// the first 5; the counts and room percentages below use the rewritten values,
				// while the song bonus still uses each card's own attribute.
				if (_leaderCard.leaderSkillData.GetSkillType() == (int)GameDefine.eLeaderSkillType.lv3)
				{
					_loopCnt = 3;
				}
				else if (_leaderCard.leaderSkillData.GetSkillType() == (int)GameDefine.eLeaderSkillType.lv6)
				{
					_loopCnt = 5;
				}
				for (int i = 0; i < _loopCnt; i++)
				{
					attributeList[i] = (int)_leaderCard.GetAttribute();
				}
			}


			
			float vocalScale = 100.0f;
			float danceScale = 100.0f;
			float visualScale = 100.0f;
			float hpScale = 100.0f;

			// Indexed by LiveDefine.eAttributeIndex and filled by LiveUtils.AddArrayByAttribute
			// from the effective attributes.
			int[] attributeNumArray = new int[5];
			
			// カード属性をもとに各属性パラメータを出す
			for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS; i++)
			{
				LiveUtils.AddArrayByAttribute((GameDefine.eAttributeType)attributeList[i], ref attributeNumArray);
			}

			TempData.RoomTempData roomTemp = _tempData.roomTemp;
			
			// 一般スキルと特技スキルの条件判定
			bool isSpecialSkillAvailable = false;
			
			if (_leaderCard != null && _leaderCard.leaderSkillData != null)
			{

				int needCute = (int)_leaderCard.leaderSkillData.GetNeedCute();
				int needCool = (int)_leaderCard.leaderSkillData.GetNeedCool();
				int needPassion = (int)_leaderCard.leaderSkillData.GetNeedPassion();
				// Same 6 to 5 lowering as GetEventPartyParameter, for the first requirement equal
				// to 6.
				if (needCute == 6)
				{
					needCute--;
				}
				else if (needCool == 6)
				{
					needCool--;
				}
				else if (needPassion == 6)
				{
					needPassion--;
				}
				
				if (attributeNumArray[(int)LiveDefine.eAttributeIndex.CUTE] >= needCute
				    && attributeNumArray[(int)LiveDefine.eAttributeIndex.COOL] >= needCool
				    && attributeNumArray[(int)LiveDefine.eAttributeIndex.PASSION] >= needPassion)
				{
					isSpecialSkillAvailable = true;
				}
			}
			
			float vocalParam;
			float danceParam;
			float visualParam;
			float hpParam;
			
			// カード属性をもとに追加ステータスを計算する。
			for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS; i++)
			{
				// Each member starts from the 100 percent base so boosts for one member do not
				// carry to the next.
				vocalParam = vocalScale;
				danceParam = danceScale;
				visualParam = visualScale;
				hpParam = hpScale;
				
				// 特技の発動判定
				if (isSpecialSkillAvailable
				    && _leaderCard.leaderSkillData.GetSkillType() == (int)GameDefine.eLeaderSkillType.Boost)
				{
					// スキル発動可能
					if (attributeList[i] == (int)_leaderCard.leaderSkillData.GetTargetAttribute() 
					    ||_leaderCard.leaderSkillData.GetTargetAttribute() == (int)GameDefine.eAttributeType.ATTRIBUTE_MIX) {
						
						// Up values are added unscaled here, unlike GetEventPartyParameter which
						// multiplies them by a position boost rate.
						switch ((GameDefine.eLeaderSkillTargetParam)(int)_leaderCard.leaderSkillData.GetTargetParam())
						{
							case GameDefine.eLeaderSkillTargetParam.Hp:
								hpParam += (int)_leaderCard.leaderSkillData.GetUpValue();
								break;
							case GameDefine.eLeaderSkillTargetParam.Vocal:
								vocalParam += (int)_leaderCard.leaderSkillData.GetUpValue();
								break;
							case GameDefine.eLeaderSkillTargetParam.Dance:
								danceParam += (int)_leaderCard.leaderSkillData.GetUpValue();
								break;
							case GameDefine.eLeaderSkillTargetParam.Visual:
								visualParam += (int)_leaderCard.leaderSkillData.GetUpValue();
								break;
							case GameDefine.eLeaderSkillTargetParam.AllParam:
								vocalParam += (int)_leaderCard.leaderSkillData.GetUpValue();
								danceParam += (int)_leaderCard.leaderSkillData.GetUpValue();
								visualParam += (int)_leaderCard.leaderSkillData.GetUpValue();
								break;
						}
					}
				}
				
				// Room percentages are indexed by the member's effective attribute after any
				// leader rewrite.
				vocalParam += roomTemp.liveParameterArray[attributeList[i]].percentVocal;
				danceParam += roomTemp.liveParameterArray[attributeList[i]].percentDance;
				visualParam += roomTemp.liveParameterArray[attributeList[i]].percentVisual;
				
				if ((int)cardDataList[i].GetAttribute() == musicType
				    || musicType == (int)GameDefine.eAttributeType.ATTRIBUTE_MIX)
				{
					vocalParam += 30;
					danceParam += 30;
					visualParam += 30;
				}
				
				if (paramType == EventDefine.eEventParameterType.Vocal || paramType == EventDefine.eEventParameterType.Total)
				{
					// Example: vocal 5000 with scale 100 + 20 boost + 5 room + 30 song = 155 adds
					// ceil(7750) = 7750.
					_totalBasePlayParameter += Mathf.CeilToInt((int)cardDataList[i].GetParam(1) * (vocalParam * 0.01f));
				}

				if (paramType == EventDefine.eEventParameterType.Dance || paramType == EventDefine.eEventParameterType.Total)
				{
					_totalBasePlayParameter += Mathf.CeilToInt((int)cardDataList[i].GetParam(2) * (danceParam * 0.01f));
				}


				if (paramType == EventDefine.eEventParameterType.Visual || paramType == EventDefine.eEventParameterType.Total)
				{
					_totalBasePlayParameter += Mathf.CeilToInt((int)cardDataList[i].GetParam(3) * (visualParam * 0.01f));
				}


				if (paramType == EventDefine.eEventParameterType.Hp)
				{
					_totalBasePlayParameter += Mathf.CeilToInt((int)cardDataList[i].GetParam(0) * (hpParam * 0.01f));
				}
			}
			
			// サポートカードのライブパラメータの合計値を最後に加算する
			List<WorkCardData.CardData> _supporterList = GetSupporterList(unitId, liveDetailId);
			
			// Supporter stats are summed per stat and added only for the matching paramType;
			// unlike GetSupporterLiveParameter, the scaled value is not truncated before halving,
			// and no medley bonus is applied.
			int vocalSupParam = 0;
			int danceSupParam = 0;
			int visualSupParam = 0;
			
			for (int i = 0; i < _supporterList.Count; i++)
			{
				int _paramScale1 = 0;
				int _paramScale2 = 0;
				int _paramScale3 = 0;
				
				// ソング属性ボーナスを掛ける
				if (_supporterList[i].GetAttribute() == musicType
					|| musicType == (int)GameDefine.eAttributeType.ATTRIBUTE_MIX)
				{
					_paramScale1 += 30;
					_paramScale2 += 30;
					_paramScale3 += 30;
				}
				// Example: a supporter vocal of 3001 with a matching attribute adds ceil(3001 *
				// 1.3 * 0.5) = ceil(1950.65) = 1951.
				vocalSupParam += Mathf.CeilToInt(_supporterList[i].GetParam(1) * ((100 + _paramScale1) / 100.0f) * 0.5f);
				danceSupParam += Mathf.CeilToInt(_supporterList[i].GetParam(2) * ((100 + _paramScale2) / 100.0f) * 0.5f);
				visualSupParam += Mathf.CeilToInt(_supporterList[i].GetParam(3) * ((100 + _paramScale3) / 100.0f) * 0.5f);
			}

			if (paramType == EventDefine.eEventParameterType.Vocal || paramType == EventDefine.eEventParameterType.Total)
			{
				_totalBasePlayParameter += vocalSupParam;
			}
			if (paramType == EventDefine.eEventParameterType.Dance || paramType == EventDefine.eEventParameterType.Total)
			{
				_totalBasePlayParameter += danceSupParam;
			}
			if (paramType == EventDefine.eEventParameterType.Visual || paramType == EventDefine.eEventParameterType.Total)
			{
				_totalBasePlayParameter += visualSupParam;
			}
			
			return _totalBasePlayParameter;
		}

		/// <returns>The work live data</returns>
		/// <param name="liveDataId">Live data identifier.</param>
		public static WorkLiveData.LiveData GetTourLiveData(int liveDataId)
		{
			// Linear scan of the tour live list; if several entries share the id the last one
			// wins, and null comes back when none match or the list is null.
			WorkLiveData.LiveData returnValue = null;
			TempData.LiveTempData _liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if (_liveTemp.tourWorkLiveDataList != null)
			{
				List<WorkLiveData.LiveData> tourWorkLiveDataList = _liveTemp.tourWorkLiveDataList;
				for (int i = 0; i < tourWorkLiveDataList.Count; i++)
				{
					if (liveDataId == tourWorkLiveDataList[i].GetId())
					{
						returnValue = tourWorkLiveDataList[i];
					}
				}
			}
			return returnValue;
		}

		/// <summary>
		/// ツアー用のプレイ可能なライブを返す
		/// </summary>
		/// <returns>The work live data list.</returns>
		public static List<WorkLiveData.LiveData> GetTourPlayableList()
		{
			// Returns every tour live not on the exclude list, after copying play records from the
			// main live detail data into each tour difficulty and filling a zero notes count from
			// the notes number master. The tour detail objects are modified in place, so later
			// reads of the tour list see the copied values.
			List<WorkLiveData.LiveData> returnValue = new List<WorkLiveData.LiveData>();
			TempData.LiveTempData _liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			List<WorkLiveData.LiveData> tourWorkLiveDataList = _liveTemp.tourWorkLiveDataList;
			WorkLiveDetailData _liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData;

			MasterLiveNotesNumber _masterLiveNotesNumber = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveNotesNumber;


			for (int i = 0; i < tourWorkLiveDataList.Count; i++)
			{
				// ツアーの除外曲は含めない
				if (_liveTemp._tourExcludeLiveIdList != null && _liveTemp._tourExcludeLiveIdList.Contains(tourWorkLiveDataList[i].GetId()))
				{
					continue;
				}
				WorkLiveDetailData.LiveDetailData[] liveDetailDatas = tourWorkLiveDataList[i].GetLiveDetailDataList();
				for (int j = 0; j < liveDetailDatas.Length; j++)
				{
					// ライブ詳細データがあるAPIで取得されたデータの詳細データ
					// 任意のデータのみ返ってくるApiを活用したいので、
					// うまく詳細データで同じデータを差し込む

					if (liveDetailDatas[j] != null && _liveDetailData != null && _liveDetailData.dicitionary.ContainsKey(liveDetailDatas[j].GetId()))
					{
						WorkLiveDetailData.LiveDetailData _workLiveDetailData = _liveDetailData.dicitionary[liveDetailDatas[j].GetId()];
						// Only difficulties with a main work entry of the same id get records
						// copied; the others keep what the tour data already holds.
						liveDetailDatas[j].prp = _workLiveDetailData.prp;
						liveDetailDatas[j].clearNumber = _workLiveDetailData.clearNumber;
						liveDetailDatas[j].highScore = _workLiveDetailData.highScore;
						liveDetailDatas[j].highCombo = _workLiveDetailData.highCombo;
						liveDetailDatas[j].clearNumber = _workLiveDetailData.clearNumber;
						liveDetailDatas[j].playNumber = _workLiveDetailData.playNumber;
						liveDetailDatas[j].maxScoreReward = _workLiveDetailData.maxScoreReward;
						liveDetailDatas[j].maxComboReward = _workLiveDetailData.maxComboReward;
						liveDetailDatas[j].maxClearNumberReward = _workLiveDetailData.maxClearNumberReward;

						// The notes lookup runs only when the tour difficulty has no positive
						// notes count, so a count already set is never overwritten.
						if (liveDetailDatas[j] == null || liveDetailDatas[j].notesNumber > 0)
						{
							continue;
						}

						// ノーツ数(発見できず詳細のノーツ数が0だったので、0じゃなかったらスルー)
						ulong liveNotesNumberKey = _masterLiveNotesNumber.GetKey(tourWorkLiveDataList[i].GetId(), (int)liveDetailDatas[j].GetDifficultyType());
						MasterLiveNotesNumber.LiveNotesNumber _liveNotesNumber = _masterLiveNotesNumber.Get(liveNotesNumberKey);
						if (_liveNotesNumber != null)
						{
							liveDetailDatas[j].notesNumber = _liveNotesNumber.notesNumber;
						}
					}
				}
				// The live is added whether or not any of its difficulties were updated.
				returnValue.Add(tourWorkLiveDataList[i]);
			}
			return returnValue;
		}

		/// <summary>
		/// ツアー用のライブ詳細を取得する
		/// </summary>
		/// <returns>The work live detail data live identifier.</returns>
		/// <param name="liveId">Live identifier.</param>
		/// <param name="difficultyType">Difficulty type.</param>
		public static WorkLiveDetailData.LiveDetailData GetTourWorkLiveDetailDataFromLiveId(int liveId, LiveDefine.eLiveDifficulty difficultyType)
		{
			// GetTourLiveData returns null for an id not in the tour list, and this call then
			// throws NullReferenceException, so callers must pass a tour live id.
			WorkLiveData.LiveData _workLiveData = GetTourLiveData(liveId);
			return _workLiveData.GetLiveDetailData(difficultyType);
		}

		public static int AddDropCardData(int cardId)
		{
			// Registers the character of a dropped card the first time any card of that character
			// is seen: adds the character, its first memorial story, the card's open story and an
			// album entry. Returns AddCharaData's result in that case and 0 when the character is
			// already owned or the card id is not in master data.
			int returnValue = 0;
			MasterCardData.CardData _masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.Get(cardId);
			if (_masterCardData != null)
			{
				WorkCharaData _workCharaData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData;
				if (!_workCharaData.dictionary.ContainsKey(_masterCardData.charaId))
				{
					returnValue = _workCharaData.AddCharaData(_masterCardData.charaId, 0, true);
					SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddFirstMemorialStory(_masterCardData.charaId);
					int openStoryId = _masterCardData.openStoryId;
					SingletonMonoBehaviour<WorkDataManager>.instance.storyData.OpenStory(openStoryId);

					// アルバムのデータがなかったら、ワークにアルバムデータを追加しておく
					WorkAlbumData _workAlbumData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;
					// Guarded so an existing album entry for this card is neither replaced nor
					// added twice, which Dictionary.Add would reject.
					if (!_workAlbumData.dictionary.ContainsKey(_masterCardData.id))
					{
						WorkAlbumData.AlbumData _workAlbumDataDetail = new WorkAlbumData.AlbumData(_masterCardData.id, false, 0);
						SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary.Add(_workAlbumDataDetail.cardId, _workAlbumDataDetail);
					}
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Rewrites the attribute of the first 3 slots for an lv3 leader skill, or the first 6 for
		/// lv6, to the card's own attribute; other skill types and a null card or skill change
		/// nothing. characterParams must have at least that many slots.
		/// </summary>
		public static void SetAttributeLeaderSkill(WorkCardData.CardData cardData, ref LiveCharacterParam[] characterParams)
		{
			if (cardData == null || cardData.leaderSkillData == null)
			{
				return;
			}
			int _leaderSkillCnt = 0;
			if (cardData.leaderSkillData.GetSkillType() == (int)GameDefine.eLeaderSkillType.lv3)
			{
				_leaderSkillCnt = 3;
			}
			else if (cardData.leaderSkillData.GetSkillType() == (int)GameDefine.eLeaderSkillType.lv6)
			{
				_leaderSkillCnt = 6;
			}
			for (int i = 0; i < _leaderSkillCnt; i++)
			{
				characterParams[i].attribute = (int)cardData.GetAttribute();
			}
		}
		/// <summary>
		/// Applies a Boost leader skill when attributeNumArray meets all three attribute
		/// requirements. Each slot whose attribute matches the skill's target, or every slot for a
		/// MIX target, gains the up value on the targeted scale.
		/// </summary>
		public static void SetParamLeaderSkill(WorkCardData.CardData cardData, ref LiveCharacterParam[] characterParams, ref int[] attributeNumArray)
		{
			if (cardData == null || cardData.leaderSkillData == null)
			{
				return;
			}
			// 条件確認
			if (attributeNumArray[(int)LiveDefine.eAttributeIndex.CUTE]
				>= cardData.leaderSkillData.GetNeedCute()
				&& attributeNumArray[(int)LiveDefine.eAttributeIndex.COOL]
				>= cardData.leaderSkillData.GetNeedCool()
				&& attributeNumArray[(int)LiveDefine.eAttributeIndex.PASSION]
				>= cardData.leaderSkillData.GetNeedPassion())
			{
			}
			else
			{
				return;
			}
			if (cardData.leaderSkillData.GetSkillType() == (int)GameDefine.eLeaderSkillType.Boost)
			{
				// Covers UNIT_MAX_MEMBERS + 1 slots, so characterParams must include the supporter
				// slot after the unit members.
				for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS + 1; i++)
				{
					if (characterParams[i].attribute == (byte)cardData.leaderSkillData.GetTargetAttribute() ||
						cardData.leaderSkillData.GetTargetAttribute() == (int)GameDefine.eAttributeType.ATTRIBUTE_MIX)
					{
						switch ((GameDefine.eLeaderSkillTargetParam)(int)cardData.leaderSkillData.GetTargetParam())
						{
							case GameDefine.eLeaderSkillTargetParam.Hp:
								characterParams[i].hpScale += (int)cardData.leaderSkillData.GetUpValue();
								break;
							case GameDefine.eLeaderSkillTargetParam.Vocal:
								characterParams[i].vocalScale += (int)cardData.leaderSkillData.GetUpValue();
								break;
							case GameDefine.eLeaderSkillTargetParam.Dance:
								characterParams[i].danceScale += (int)cardData.leaderSkillData.GetUpValue();
								break;
							case GameDefine.eLeaderSkillTargetParam.Visual:
								characterParams[i].visualScalel += (int)cardData.leaderSkillData.GetUpValue();
								break;
							case GameDefine.eLeaderSkillTargetParam.AllParam:
								characterParams[i].vocalScale += (int)cardData.leaderSkillData.GetUpValue();
								characterParams[i].danceScale += (int)cardData.leaderSkillData.GetUpValue();
								characterParams[i].visualScalel += (int)cardData.leaderSkillData.GetUpValue();
								break;
							default:
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills unitParam with the party's summed hp, vocal, dance and visual. Steps run in a
		/// fixed order: build params for members and the selected supporter (none for medley),
		/// rewrite attributes by leader skills, add song attribute, room and medley percentages,
		/// apply leader skill boosts, sum the members, then add half of each backing supporter's
		/// stats and the flat room values. The attribute rewrite feeds the room percentage index
		/// and the requirement counts, so reordering changes results.
		/// </summary>
		public static void CalcTotalUnitParamWithBonus(ref LiveUnitParam unitParam, List<int> serialIdList, int unitId,  LiveSelectParty.eLiveStatus liveStatus, GameDefine.eAttributeType liveAttribute)
		{
			WorkCardData _workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			WorkCardData.CardData _leaderCardData = null;
			// The selected supporter occupies the extra slot at index UNIT_MAX_MEMBERS of
			// unitCharacterParam.
			WorkCardData.CardData _supportCardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._selectSupporterInfo.cardData;
			LiveCharacterParam[] unitCharacterParam = new LiveCharacterParam[LiveDefine.UNIT_MAX_MEMBERS + 1];
			int[] _attributeNumArray = new int[5];

			if (liveStatus == LiveSelectParty.eLiveStatus.Medley)
			{
				_supportCardData = null;
			}

			for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS; i++)
			{
				// serialIdList must have at least UNIT_MAX_MEMBERS entries; a serial of 0 marks an
				// empty slot and, in slot 0, means there is no leader.
				int serialId = serialIdList[i];
				if (serialId == 0)
				{
					if(i == 0)
					{
						_leaderCardData = null;
					}
					unitCharacterParam[i].SetParam(null);
				}
				else
				{
					WorkCardData.CardData _cardData = _workCardData.GetCardDataWithSerial(serialId);
					unitCharacterParam[i].SetParam(_cardData);
					if (i == 0)
					{
						_leaderCardData = _cardData;
					}
				}
			}
			unitCharacterParam[LiveDefine.UNIT_MAX_MEMBERS].SetParam(_supportCardData);

			// 属性用のスキル効果を割り当てる
			SetAttributeLeaderSkill(_supportCardData, ref unitCharacterParam);
			// The unit leader is applied after the supporter, so where both rewrite the same slot
			// the leader's attribute wins.
			SetAttributeLeaderSkill(_leaderCardData, ref unitCharacterParam);
			// ボーナス値
			int _totalBonusParam = 0;
			int _totalBonusParamMedley = 0;

			int _attributeScale = 0;
			// A MIX live sets _isScalMax so every slot gets the 30 point bonus whatever its
			// attribute; in medley the medley type is compared instead and MIX gets no special
			// case.
			bool _isScalMax = false;
			if (liveStatus == LiveSelectParty.eLiveStatus.Medley)
			{
				_attributeScale = (int)liveTemp._medleyType;
			}
			else
			{
				_attributeScale = (int)liveAttribute;
				if (_attributeScale == (int)GameDefine.eAttributeType.ATTRIBUTE_MIX)
				{
					_isScalMax = true;
				}
			}

			// ライブの属性ボーナスを反映
			// 属性系のボーナス
			
			for (int i = 0; i < _attributeNumArray.Length; i++)
			{
				// Counts start from zero and are then filled from the rewritten attributes,
				// including the supporter slot.
				_attributeNumArray[i] = 0;
			}
			// カード属性をもとに各属性パラメータを出す
			for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS + 1; i++)
			{
				if (unitCharacterParam[i].attribute == _attributeScale || _isScalMax)
				{
					unitCharacterParam[i].vocalScale += 30;
					unitCharacterParam[i].danceScale += 30;
					unitCharacterParam[i].visualScalel += 30;
					// Bonus tally example: base 4000 + 3000 + 2000 = 9000 adds ceil(2700) = 2700.
					_totalBonusParam += Mathf.CeilToInt((unitCharacterParam[i].baseVocal
					+ unitCharacterParam[i].baseDance
					+ unitCharacterParam[i].baseVisual) * 0.3f);
				}
				// 属性の数計算
				LiveUtils.AddArrayByAttribute((GameDefine.eAttributeType)unitCharacterParam[i].attribute, ref _attributeNumArray);
			}
			// ルーム効果
			TempData.RoomTempData roomTemp = SingletonMonoBehaviour<TempData>.instance.roomTemp;
			for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS + 1; i++)
			{
				// Indexed by the slot's attribute, which must be a valid index into
				// liveParameterArray.
				unitCharacterParam[i].vocalScale += roomTemp.liveParameterArray[unitCharacterParam[i].attribute].percentVocal;
				unitCharacterParam[i].danceScale += roomTemp.liveParameterArray[unitCharacterParam[i].attribute].percentDance;
				unitCharacterParam[i].visualScalel += roomTemp.liveParameterArray[unitCharacterParam[i].attribute].percentVisual;
			}

			// メドレー補正値
			if (liveStatus == LiveSelectParty.eLiveStatus.Medley)
			{
				for(int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS + 1;i++)
				{
					unitCharacterParam[i].vocalScale += (int)liveTemp._medleyVocalBonusPercent;
					unitCharacterParam[i].danceScale += (int)liveTemp._medleyDanceBonusPercent;
					unitCharacterParam[i].visualScalel += (int)liveTemp._medleyVisualBonusPercent;
					_totalBonusParamMedley += Mathf.CeilToInt(unitCharacterParam[i].baseVocal * (float)liveTemp._medleyVocalBonusPercent / 100.0f);
					_totalBonusParamMedley += Mathf.CeilToInt(unitCharacterParam[i].baseDance * (float)liveTemp._medleyDanceBonusPercent / 100.0f);
					_totalBonusParamMedley += Mathf.CeilToInt(unitCharacterParam[i].baseVisual * (float)liveTemp._medleyVisualBonusPercent / 100.0f);
				}
			}


			// リーダースキルのバフを計算する
			SetParamLeaderSkill(_supportCardData, ref unitCharacterParam, ref _attributeNumArray);
			// Leader skill boosts come last among percentage changes and use the attribute counts
			// gathered above; the supporter's skill runs first, then the leader's, and both can
			// add to the same slot.
			SetParamLeaderSkill(_leaderCardData, ref unitCharacterParam, ref _attributeNumArray);


			// 合計ステータスを計算
			// 合計ステータスフィールドの初期化
			int _totalHp = 0;
			int _totalVocal = 0;
			int _totalDance = 0;
			int _totalVisual = 0;

			int _totalRoomParam = 0;
			int _totalRoomVocalParam = 0;
			int _totalRoomDanceParam = 0;

			for (int i = 0; i < LiveDefine.UNIT_MAX_MEMBERS + 1; i++)
			{
				// The hp, vocal, dance and visual totals come from each LiveCharacterParam after
				// all the scale changes above.
				_totalHp += unitCharacterParam[i].hp;
				_totalVocal += unitCharacterParam[i].vocal;
				_totalDance += unitCharacterParam[i].dance;
				_totalVisual += unitCharacterParam[i].visual;
			}

			// サポートカードのライブパラメータ
			List<WorkCardData.CardData> _supporterList;

			// In medley, backing supporters are ranked with GetSupporterListWithEventBonus
			// excluding serialIdList; otherwise GetSupporterList is used with unitId and the
			// detail id in live temp data.
			int _attributeScaleSupport = 0;
			if (liveStatus == LiveSelectParty.eLiveStatus.Medley)
			{
				_attributeScaleSupport = (int)liveTemp._medleyType;
				_supporterList = GetSupporterListWithEventBonus(serialIdList, _attributeScaleSupport, EventDefine.eEventType.Medley);
			}
			else
			{
				_attributeScaleSupport = (int)liveAttribute;
				_supporterList = GetSupporterList(unitId, liveTemp._liveDetailId);
			}
			
			// インフォメーションのサポートを最後に加算する
			for (int i = 0; i < _supporterList.Count; i++)
			{
				int _paramScale1 = 0;
				int _paramScale2 = 0;
				int _paramScale3 = 0;
				
				// ソング属性ボーナスを掛ける
				if (_supporterList[i].GetAttribute() == _attributeScaleSupport
					|| _attributeScaleSupport == (int)GameDefine.eAttributeType.ATTRIBUTE_MIX)
				{
					_paramScale1 += 30;
					_paramScale2 += 30;
					_paramScale3 += 30;
					_totalBonusParam += Mathf.CeilToInt(_supporterList[i].GetTotalParam() * 0.3f * 0.5f);
				}


				if (liveStatus == LiveSelectParty.eLiveStatus.Medley)
				{
					_paramScale1 += (int)liveTemp._medleyVocalBonusPercent;
					_paramScale2 += (int)liveTemp._medleyDanceBonusPercent;
					_paramScale3 += (int)liveTemp._medleyVisualBonusPercent;
					_totalBonusParamMedley += Mathf.CeilToInt((float)_supporterList[i].GetParam(1) * (float)liveTemp._medleyVocalBonusPercent / 100.0f * 0.5f);
					_totalBonusParamMedley += Mathf.CeilToInt((float)_supporterList[i].GetParam(2) * (float)liveTemp._medleyDanceBonusPercent / 100.0f * 0.5f);
					_totalBonusParamMedley += Mathf.CeilToInt((float)_supporterList[i].GetParam(3) * (float)liveTemp._medleyVisualBonusPercent / 100.0f * 0.5f);
				}


				// These accumulators hold the halved, scaled sums of params 1, 2 and 3 and are
				// added to vocal, dance and visual below. Example: param 1 of 3000 with a matching
				// attribute and a 10 percent medley vocal bonus adds ceil(3000 * 1.4 * 0.5) =
				// 2100.
				_totalRoomParam += Mathf.CeilToInt(_supporterList[i].GetParam(1) * ((100 + _paramScale1) / 100.0f) * 0.5f);
				_totalRoomVocalParam += Mathf.CeilToInt(_supporterList[i].GetParam(2) * ((100 + _paramScale2) / 100.0f) * 0.5f);
				_totalRoomDanceParam += Mathf.CeilToInt(_supporterList[i].GetParam(3) * ((100 + _paramScale3) / 100.0f) * 0.5f);
			}

			_totalVocal += _totalRoomParam;
			_totalDance += _totalRoomVocalParam;
			_totalVisual += _totalRoomDanceParam;

			// 属性ごとのルーム効果
			for (int i = 1; i < 4; i++)
			{
				// Flat room values from entries 1 to 3 of liveParameterArray are added once for
				// the whole unit, not per member.
				_totalVocal += (int)roomTemp.liveParameterArray[i].vocal;
				_totalDance += (int)roomTemp.liveParameterArray[i].dance;
				_totalVisual += (int)roomTemp.liveParameterArray[i].visual;
			}

			unitParam.hp = _totalHp;
			unitParam.vocal = _totalVocal;
			unitParam.visual =  _totalVisual;
			unitParam.dance = _totalDance;
		}
	}
}
