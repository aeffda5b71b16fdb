/*
 * Holds state that must survive screen transitions, as nested classes of the TempData singleton:
 * producer ranking flags, event deck bonuses, mission, shop, gallery filters, name cards, bulk
 * friend applications, login bonus, item limit warnings, exchange, home, announcements, lottery
 * and card storage. Several classes store an integer enable date and compare it with
 * TimeUtil.GetServerTimeStamp() to set a static flag on GameDefine, NameCardDefine or
 * ExchangeDefine. The date setter must therefore run before the matching Check method, and that
 * method must run before other code reads the flag. Obscured values are cast to int or string
 * before they are compared.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage {
	/// <summary>
	/// 画面遷移をまたがるデータを保持します
	/// </summary>
	public partial class TempData : SingletonMonoBehaviour<TempData> {

		#region Definition
		#endregion

		#region Const
		#endregion

		#region Field
		#endregion

		#region Property


		public partial class ProducerFanRankingTempData
		{
			public ObscuredBool isDisplayRankTopPageObj
			{
				get { return _isDisplayRankTopPageObj; }
				set { _isDisplayRankTopPageObj = value; }
			}

			public ObscuredBool isPlayRankSSSAnime
			{
				get { return _isPlayRankSSSAnime; }
				set { _isPlayRankSSSAnime = value; }
			}

			public ObscuredInt rankSSSEnableDate
			{
				get { return _rankSSSEnableDate; }
				set { _rankSSSEnableDate = value; }
			}
				
			/// <summary>
			/// One-way switch: once GameDefine.PRODUCER_RANK_SSS_ENABLE is true this returns at
			/// once and never sets it back to false. This differs from CheckEnableV250 and the
			/// exchange checks, which clear their flag first.
			/// </summary>
			public void CheckProducerRankSSSEnabled()
			{
				if(GameDefine.PRODUCER_RANK_SSS_ENABLE) 
				{
					return;
				}

				// A date of zero or below means no date has been set, and the flag is left as it
				// is.
				if((int)_rankSSSEnableDate <= 0)
				{
					return;
				}

				// The comparison is inclusive, so a date equal to the server timestamp already
				// enables the rank.
				if((int)_rankSSSEnableDate <= TimeUtil.GetServerTimeStamp())
				{
					GameDefine.PRODUCER_RANK_SSS_ENABLE = true;
				}
			}

			/// <summary>
			/// ランキングに参加しているか
			/// </summary>
			public bool IsRankingJoined()
			{
				var userData = WorkDataManager.instance.userData.userData;
				// All three conditions must hold: the SSS rank is enabled, totalPrp is at least
				// the PRP condition, and producerRank is at least the rank condition.
				if(GameDefine.PRODUCER_RANK_SSS_ENABLE && 
					GameDefine.PRODUCER_RANK_SSS_PRP_CONDITION <= (int)userData.totalPrp && 
					GameDefine.PRODUCER_RANK_SSS_RANK_CONDITION <= (int)userData.producerRank)
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// ランキングの演出再生タスクを返すかどうか
			/// </summary>
			public bool IsCheckRankAnimeTask()
			{
				// True at most once per calendar month, for joined users only. With no result time
				// stored, only the month check applies; otherwise TimeUtil.IsOverTime must also
				// report that the result time has passed.
				if(IsRankingJoined())
				{
					if(string.IsNullOrEmpty((string)_rankSSSResultTime))
					{
						var currentDateTime = TimeUtil.GetJapanDateTimeFromServerAccessTime();
						// The month key is year*100+month, so month 7 gives a key ending in 07.
						// The key is unique per month because month never exceeds 12.
						var animeWatchTime = currentDateTime.Year * 100 + currentDateTime.Month;
						var data = LocalData.instance.producerRankLocalData;
						// This method never writes lastAnimeWatchTime. Until another caller stores
						// the current key there, this keeps returning true for the whole month.
						if((int)data.lastAnimeWatchTime != animeWatchTime)
						{
							return true;
						}
					}
					else
					{
						if(TimeUtil.IsOverTime((string)_rankSSSResultTime))
						{
							var currentDateTime = TimeUtil.GetJapanDateTimeFromServerAccessTime();
							var animeWatchTime = currentDateTime.Year * 100 + currentDateTime.Month;
							var data = LocalData.instance.producerRankLocalData;
							if((int)data.lastAnimeWatchTime != animeWatchTime)
							{
								return true;
							}
						}
					}
				}

				return false;
			}

			/// <summary>
			/// One row of ranking data. Being a struct, it is copied on assignment, so editing a
			/// copy leaves the stored row unchanged.
			/// </summary>
			public struct RankingInfo
			{
				public ObscuredInt userId;
				public ObscuredString userName;
				public ObscuredInt userRank;
				public ObscuredInt producerLv;
				public ObscuredInt ranking;
				public ObscuredInt fanNum;
				public WorkCardData.CardData cardData;
				public ObscuredInt emblemId;
				public ObscuredInt emblemRank;
			}
		}

		/// <summary>
		/// Holds only the event id for the exchange screen; the id defaults to 0.
		/// </summary>
		public class EventExchangeData
		{
			private int _eventId;
			public EventExchangeData(){}

			public int eventId
			{
				get { return _eventId; }
				set { _eventId = value; }
			}
		}

		#region EventDeckData

		/// <summary>
		/// The four role bonuses start at 1000 and leaderBonus starts at 0. No method here restores
		/// them; unitClear only empties _unitChangeList.
		/// </summary>
		public class EventDeckData
		{
			private bool _eventFlag;
			private int _eventId;
			private int _centerBonus=1000;
			private int _singerBonus=1000;
			private int _dancerBonus=1000;
			private int _performerBonus=1000;
			private int _leaderBonus;
			/// <summary>
			/// Public and mutable, so callers may read or change the int-to-int entries directly as
			/// well as clearing them through unitClear.
			/// </summary>
			public Dictionary<int,int> _unitChangeList = new Dictionary<int, int>();

			public void unitClear()
			{
				_unitChangeList.Clear ();
			}
			public bool eventFlag
			{
				get { return _eventFlag; }
				set { _eventFlag = value; }
			}

			public int eventId
			{
				get { return _eventId; }
				set { _eventId = value; }
			}

			public int centerBonus
			{
				get { return _centerBonus; }
				set { _centerBonus = value; }
			}

			public int singerBonus
			{
				get { return _singerBonus; }
				set { _singerBonus = value; }
			}

			public int dancerBonus
			{
				get { return _dancerBonus; }
				set { _dancerBonus = value; }
			}

			public int performerBonus
			{
				get { return _performerBonus; }
				set { _performerBonus = value; }
			}

			public int leaderBonus
			{
				get { return _leaderBonus; }
				set { _leaderBonus = value; }
			}
				
		}
		#endregion

		/// <summary>
		/// ミッション
		/// </summary>
		public class MissionTempData
		{
			/// <summary>
			/// Tab and clear flag for the mission screen. Until it is set, _tab holds the zero
			/// value of eMissionTabType.
			/// </summary>
			private MissionDefine.eMissionTabType _tab;
			private ObscuredBool _isMissionClear = false;

			public ObscuredBool isMissionClear
			{
				get { return _isMissionClear; }
				set { _isMissionClear = value; }
			}

			public MissionDefine.eMissionTabType tab
			{
				get { return _tab; }
				set { _tab = value; }
			}
		}

		/// <summary>
		/// ジュエルショップ
		/// </summary>
		public class JewelShopTempData
		{
			/// <summary>
			/// Keyed by shop item id. The first value stored for an id wins, because
			/// AddBoughtShopItemDic ignores later adds for the same id; only ClearBoughtShopItemDic
			/// removes entries.
			/// </summary>
			private Dictionary<int, int> _boughtShopItemNumDic = new Dictionary<int, int>();

			public Dictionary<int, int> boughtShopItemNumDic
			{
				get { return _boughtShopItemNumDic; }
			}

			public void AddBoughtShopItemDic(int id, int value)
			{
				if (!_boughtShopItemNumDic.ContainsKey(id))
				{
					_boughtShopItemNumDic.Add(id, value);
				}
			}

			public void ClearBoughtShopItemDic()
			{
				_boughtShopItemNumDic.Clear();
			}

			/// <summary>
			/// Returns -1 for an id never recorded, so callers can tell "unknown" apart from a
			/// recorded count of 0.
			/// </summary>
			public int GetBoughtShopItemNum(int id)
			{
				if (_boughtShopItemNumDic.ContainsKey(id))
				{
					return _boughtShopItemNumDic[id];
				}

				return -1;
			}

			private Dictionary<int, bool> _isShopBannerDisplayDic = new Dictionary<int, bool>();

			public Dictionary<int, bool> isShopBannerDisplayDic
			{
				get { return _isShopBannerDisplayDic; }
			}

			/// <summary>
			/// Unlike AddBoughtShopItemDic, this overwrites an existing entry, so the latest
			/// display state per shop id is kept.
			/// </summary>
			public void AddIsShopBannerDisplay(int shopId, bool isDisplay)
			{
				if (!_isShopBannerDisplayDic.ContainsKey(shopId))
				{
					_isShopBannerDisplayDic.Add(shopId, isDisplay);
				}
				else
				{
					_isShopBannerDisplayDic[shopId] = isDisplay;
				}
			}
		}

		/// <summary>
		/// システムメンテナンス
		/// </summary>
		public class MaintenanceData
		{
			/// <summary>
			/// ミッション
			/// </summary>
			public bool isMissionMaintenance = false;
		}

		/// <summary>
		/// The view the emblem screen should return to; it starts at the zero value of eViewId.
		/// </summary>
		public class EmblemTempData
		{
			private StageSceneDefine.eViewId _returnViewId;

			public StageSceneDefine.eViewId returnViewId
			{
				get { return _returnViewId; }
				set { _returnViewId = value; }
			}
		}

		/// <summary>
		/// Gallery screen state: the return view, the selected character, the current BGM, the
		/// filter, search and sort choices, and the index selected in each profile filter.
		/// </summary>
		public class GalleryTempData
		{
			private StageSceneDefine.eViewId _returnViewId;
			private int _charaId;
			private int _profileCardId;
			private int _profileCharaId;
			private string _currentBgm = string.Empty;

			private Gallery.AttributeFilterType _attributeFilterType = Gallery.AttributeFilterType.All;
			private Gallery.VoiceFilterType _voiceFilterType;
			private Gallery.SearchType _searchType;
			private Gallery.SortType _sortType;
			private Gallery.OrderType _orderType;

			private int _heightIndex;
			private int _ageIndex;
			private int _birthIndex;
			private int _bloodIndex;
			private int _sizeBIndex;
			private int _sizeWIndex;
			private int _sizeHIndex;

			/// <summary>
			/// Leaves _profileCardId and _profileCharaId untouched. Before the first Reset, the
			/// voice, search, sort and order fields hold their enums' zero values, which need not
			/// match what Reset assigns here.
			/// </summary>
			public void Reset()
			{
				_returnViewId = StageSceneDefine.eViewId.None;
				_currentBgm = string.Empty;

				_attributeFilterType = Gallery.AttributeFilterType.All;
				_voiceFilterType = Gallery.VoiceFilterType.All;
				_searchType = Gallery.SearchType.IdolName;
				_sortType = Gallery.SortType.Id;
				_orderType = Gallery.OrderType.Asc;

				_heightIndex = 0;
				_ageIndex = 0;
				_birthIndex = 0;
				_bloodIndex = 0;
				_sizeBIndex = 0;
				_sizeWIndex = 0;
				_sizeHIndex = 0;

				_charaId = 0;
			}

			public StageSceneDefine.eViewId returnViewId
			{
				get { return _returnViewId; }
				set { _returnViewId = value; }
			}

			public string currentBgm
			{
				get { return _currentBgm; }
				set { _currentBgm = value; }
			}

			public int charaId
			{
				get { return _charaId; }
				set { _charaId = value; }
			}

			public int profileCardId
			{
				get { return _profileCardId; }
				set { _profileCardId = value; }
			}

			public int profileCharaId
			{
				get { return _profileCharaId; }
				set { _profileCharaId = value; }
			}

			public Gallery.AttributeFilterType attributeFilterType
			{
				get { return _attributeFilterType; }
				set { _attributeFilterType = value; }
			}

			public Gallery.VoiceFilterType voiceFilterType
			{
				get { return _voiceFilterType; }
				set { _voiceFilterType = value; }
			}

			public Gallery.SearchType searchType
			{
				get { return _searchType; }
				set { _searchType = value; }
			}

			public Gallery.SortType sortType
			{
				get { return _sortType; }
				set { _sortType = value; }
			}

			public Gallery.OrderType orderType
			{
				get { return _orderType; }
				set { _orderType = value; }
			}

			public int heightIndex
			{
				get { return _heightIndex; }
				set { _heightIndex = value; }
			}

			public int ageIndex
			{
				get { return _ageIndex; }
				set { _ageIndex = value; }
			}

			public int birthIndex
			{
				get { return _birthIndex; }
				set { _birthIndex = value; }
			}

			public int bloodIndex
			{
				get { return _bloodIndex; }
				set { _bloodIndex = value; }
			}

			public int sizeBIndex
			{
				get { return _sizeBIndex; }
				set { _sizeBIndex = value; }
			}

			public int sizeWIndex
			{
				get { return _sizeWIndex; }
				set { _sizeWIndex = value; }
			}

			public int sizeHIndex
			{
				get { return _sizeHIndex; }
				set { _sizeHIndex = value; }
			}
		}

		/// <summary>
		/// The constructor repeats the field initializers, so a new instance has all counts at 0
		/// and an empty card id. _v250StartDate starts at -1 as "not set".
		/// </summary>
		public class NameCardTempData
		{
			public ObscuredInt _exchangeType = 0;
			public ObscuredInt _distributionType = 0;
			public ObscuredInt _nameCardNum = 0;
			public ObscuredInt _nameCardMaxNum = 0;
			public ObscuredString _myNameCardId = string.Empty;

			private ObscuredInt _newExchaneCount = 0;
			private ObscuredInt _approvalPendingCount = 0;

			public ObscuredBool _isLoadAlbumData = false;
			public bool _isNameCardFirstLoad = false;
			public bool _isRequestGuest = false;
			public bool _isRequestParty = false;
			public ObscuredInt _successNameCardIdCount = 0;
			public ObscuredInt _failedNameCardIdCount = 0;
			public ObscuredInt _deleteNameCardIdCount = 0;

			private int _v250StartDate = -1;

			public NameCardTempData()
			{
				_newExchaneCount = 0;
				_approvalPendingCount = 0;
				_exchangeType = 0;
				_distributionType = 0;
				_nameCardNum = 0;
				_nameCardMaxNum = 0;
				_myNameCardId = string.Empty;
				_successNameCardIdCount = 0;
				_failedNameCardIdCount = 0;
				_deleteNameCardIdCount = 0;
			}
				
			public ObscuredInt newExchangeCount
			{
				get { return _newExchaneCount; }
				set { _newExchaneCount = value; }
			}

			public ObscuredInt approvalPendingCount
			{
				get { return _approvalPendingCount; }
				set { _approvalPendingCount = value; }
			}

			public int v250StartDate
			{
				get { return _v250StartDate; }
				set { _v250StartDate = value; }
			}

			/// <summary>
			/// Clears NameCardDefine.VER_250_ENABLE first and sets it again only when the date is
			/// positive and strictly earlier than server time. For example, a date of 500 with
			/// server time 500 leaves it false.
			/// </summary>
			public void CheckEnableV250()
			{
				NameCardDefine.VER_250_ENABLE = false;

				if(_v250StartDate <= 0)
				{
					return;
				}

				if(_v250StartDate < TimeUtil.GetServerTimeStamp())
				{
					NameCardDefine.VER_250_ENABLE = true;
				}
			}

			/// <summary>
			/// 交換ボタンの表示
			/// </summary>
			public static class eDistributionType
			{
				/// <summary>
				/// The value that _distributionType is compared with to show the exchange button.
				/// </summary>
				public const int DISTRIBUTION_ON = 1;
			}
		}

		/// <summary>
		/// Per-card exchange and apply state plus the other user's name; every field starts at 0 or
		/// empty.
		/// </summary>
		public class NameCardTempState
		{
			public ObscuredInt _exchangeState = 0;
			public ObscuredInt _applyState = 0;
			public ObscuredString _otherName = string.Empty;
			public ObscuredInt _distributionType = 0;
		}

		/// <summary>
		/// One name card entry: profile, card, emblem, layout and visibility fields, the exchange
		/// request and exchanged times, and a favorite flag.
		/// </summary>
		public class NameCardListTempData
		{
			public ObscuredInt _index = 0;
			public ObscuredString _name = string.Empty;
			public System.DateTime _lastLoginTime = System.DateTime.MinValue;
			public ObscuredInt _userLevel = 0;
			public ObscuredString _userComment = string.Empty;
			public System.DateTime _createTime = System.DateTime.MinValue;
			public ObscuredInt _fan = 0;
			public ObscuredInt _producerRank = 0;
			public ObscuredInt _emblemId = 0;
			public ObscuredInt _emblemRank = 0;
			public ObscuredInt _cardId = 0;
			public ObscuredInt _cardLevel = 0;
			public ObscuredInt _cardStep = 0;
			public ObscuredInt _cardSkillLevel = 0;
			public ObscuredInt _cardLove = 0;

			public ObscuredString _nameCardId = string.Empty;
			public ObscuredInt _cardIconId = 0;
			public ObscuredInt _emblemId1 = 0;
			public ObscuredInt _emblemId2 = 0;
			public ObscuredInt _emblemRank1 = 0;
			public ObscuredInt _emblemRank2 = 0;
			/// <summary>
			/// The 1001 initializer is overwritten, because the constructor calls Reset, which sets
			/// _bgId to 0. A fresh instance therefore has _bgId 0.
			/// </summary>
			public ObscuredInt _bgId = 1001;
			public ObscuredInt _idEnabled = 0;
			public ObscuredInt _viewIdEnabled = 0;
			public ObscuredInt _prpEnabled = 0;
			public ObscuredInt _plvEnabled = 0;
			public ObscuredInt _fanEnabled = 0;
			public ObscuredInt _rankEnabled = 0;
			public ObscuredInt _commentEnabled = 0;
			public ObscuredInt _signEnabled = 0;
			public ObscuredInt _cardEnabled = 0;
			public ObscuredInt _imgEnabled = 0;
			public ObscuredString _comment = string.Empty;
			public ObscuredInt _placeType = 0;
			public ObscuredInt _cardX = 0;
			public ObscuredInt _cardY = 0;
			public ObscuredInt _signX = 0;
			public ObscuredInt _signY = 0;

			public ObscuredInt _prp = 0;
			public ObscuredInt _vId = 0;
			public ObscuredLong _exchangeRequestTime = 0;
			public ObscuredInt _favorite = 0;
			public ObscuredLong _exchangedTime = 0;

			public NameCardListTempData()
			{
				Reset();
			}

			/// <summary>
			/// Reset does not touch _vId, so a reused instance keeps its previous _vId.
			/// </summary>
			public void Reset()
			{
				_index = 0;
				_name = string.Empty;
				_lastLoginTime = System.DateTime.MinValue;
				_userLevel = 0;
				_userComment = string.Empty;
				_createTime = System.DateTime.MinValue;
				_fan = 0;
				_producerRank = 0;
				_emblemRank = 0;
				_emblemId = 0;
				_cardId = 0;
				_cardLevel = 0;
				_cardStep = 0;
				_cardSkillLevel = 0;
				_cardLove = 0;

				_nameCardId = string.Empty;
				_cardIconId = 0;
				_emblemId1 = 0;
				_emblemId2 = 0;
				_emblemRank1 = 0;
				_emblemRank2 = 0;
				_bgId = 0;
				_idEnabled = 0;
				_viewIdEnabled = 0;
				_prpEnabled = 0;
				_plvEnabled = 0;
				_fanEnabled = 0;
				_rankEnabled = 0;
				_commentEnabled = 0;
				_signEnabled = 0;
				_cardEnabled = 0;
				_imgEnabled = 0;
				_comment = string.Empty;
				_placeType = 0;
				_cardX = 0;
				_cardY = 0;
				_signX = 0;
				_signY = 0;

				_prp = 0;
				_exchangeRequestTime = 0;
				_favorite = 0;
				_exchangedTime = 0;
			}
		}

		/// <summary>
		/// 一括申請関連のデータ
		/// </summary>
		public class NameCardAllApply
		{
			/// <summary>
			/// 50人超えていてフレンド申請できないかどうか
			/// </summary>
			public bool _isMaxNum = false;

			// フレンド申請した viewer_id
			public List<int> _applyIdList = new List<int>();

			// 名刺交換した viewer_id
			public List<int> _exchangedIdList = new List<int>();

			/// <summary>
			/// Empties both id lists and clears _isMaxNum, so IsExistList returns false afterwards.
			/// </summary>
			public void Clear()
			{
				_applyIdList.Clear();
				_exchangedIdList.Clear();
				_isMaxNum = false;
			}

			/// <summary>
			/// List.Contains is a linear scan, so each add costs O(n); ids stay unique and keep
			/// their insertion order.
			/// </summary>
			public void AddApplyId(int viewerId)
			{
				if(!_applyIdList.Contains(viewerId))
				{
					_applyIdList.Add(viewerId);
				}
			}

			/// <summary>
			/// Same rule as AddApplyId, applied to the exchanged-id list.
			/// </summary>
			public void AddExchangedId(int vieweId)
			{
				if(!_exchangedIdList.Contains(vieweId))
				{
					_exchangedIdList.Add(vieweId);
				}
			}

			/// <summary>
			/// _isMaxNum overrides both lists: when it is set, the result is false even if ids are
			/// queued. Otherwise the result is true if either list has an entry.
			/// </summary>
			public bool IsExistList()
			{
				if(_isMaxNum)
				{
					return false;
				}

				if(_applyIdList.Count > 0)
				{
					return true;
				}

				if(_exchangedIdList.Count > 0)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// ログインボーナス
		/// </summary>
		public class LoginBonusSpTempData
		{
			/// <summary>
			/// Id, previous view and isAnv flag for the special login bonus; Clear returns them to
			/// 0, None and false.
			/// </summary>
			public int id;
			public StageSceneDefine.eViewId beforeViewId;
			public bool isAnv;

			public void Clear()
			{
				id = 0;
				beforeViewId = StageSceneDefine.eViewId.None;
				isAnv = false;
			}
		}

		/// <summary>
		/// アイテム所持上限警告
		/// </summary>
		public class LimitWarningTempData
		{
			/// <summary>
			/// Item id mapped to a long stamp. Add keeps the first stamp recorded for an id and
			/// ignores later ones.
			/// </summary>
			public Dictionary<int, long> warningItemList = new Dictionary<int, long>();

			public void Clear()
			{
				warningItemList.Clear();
			}

			public void Add(int itemId, long stamp)
			{
				if (!warningItemList.ContainsKey(itemId))
				{
					warningItemList.Add(itemId, stamp);
				}
			}

			/// <summary>
			/// The result is true whenever warningItemList has at least one entry and false when it
			/// is empty.
			/// </summary>
			public bool IsWarning()
			{
				for (int i = 0; i < warningItemList.Count; i++)
				{
					if (warningItemList.Count > 0)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// プレゼント交換所
		/// </summary>
		public class ExchangeTempData
		{
			public bool IsPresent = false;

			/// <summary>
			/// -1 means no enable date is set; the Check methods treat any value of 0 or below the
			/// same way.
			/// </summary>
			private int _exchangeMoneyEnableDate = -1;
			private int _exchangeItemEnableDate = -1;

			public ExchangeDefine.eFilterType filterType = ExchangeDefine.eFilterType.All;

			public ExchangeTempData()
			{
				filterType = ExchangeDefine.eFilterType.All;
				IsPresent = false;
			}

			public int exchangeMoneyEnableDate
			{
				get { return _exchangeMoneyEnableDate; }
				set { _exchangeMoneyEnableDate = value; }
			}
			public int exchangeItemEnableDate
			{
				get { return _exchangeItemEnableDate; }
				set { _exchangeItemEnableDate = value; }
			}

			/// <summary>
			/// Sets EXCHANGE_SHOP_ENABLE to false on every call, then sets it to true only for a
			/// positive date strictly before server time. The flag therefore follows the stored
			/// date rather than staying on.
			/// </summary>
			public void CheckEnableExchangeMoney()
			{
				ExchangeDefine.EXCHANGE_SHOP_ENABLE = false;

				if (_exchangeMoneyEnableDate <= 0)
				{
					return;
				}

				if (_exchangeMoneyEnableDate < TimeUtil.GetServerTimeStamp())
				{
					ExchangeDefine.EXCHANGE_SHOP_ENABLE = true;
				}
			}

			/// <summary>
			/// Same rule as CheckEnableExchangeMoney, applied to the item exchange date and
			/// EXCHANGE_ITEM_ENABLE.
			/// </summary>
			public void CheckEnableExchangeItem()
			{
				ExchangeDefine.EXCHANGE_ITEM_ENABLE = false;

				if (_exchangeItemEnableDate <= 0)
				{
					return;
				}

				if (_exchangeItemEnableDate < TimeUtil.GetServerTimeStamp())
				{
					ExchangeDefine.EXCHANGE_ITEM_ENABLE = true;
				}
			}
		}

		/// <summary>
		/// Single flag for the home screen; Clear resets it to false.
		/// </summary>
		public class HomeTempData
		{
			public bool isOpenInfo = false;

			public void Clear()
			{
				isOpenInfo = false;
			}
		}

		/// <summary>
		/// Target id and view for an announcement; Clear restores 0 and None.
		/// </summary>
		public class AnnounceTempData
		{
			public int targetId = 0;
			public StageSceneDefine.eViewId viewId = StageSceneDefine.eViewId.None;

			public void Clear()
			{
				targetId = 0;
				viewId = StageSceneDefine.eViewId.None;
			}
		}

		public class LotteryTempData
		{
			private ObscuredInt _lotteryResultStartDate = -1;
			private ObscuredBool _openRewardPopupFlag = false;

			/// <summary>
			/// Write-only, so the date can be read only through CheckLotteryResultStarted.
			/// </summary>
			public ObscuredInt lotteryResultStartDate
			{
				set { _lotteryResultStartDate = value; }
			}

			/// <summary>
			/// 当選報酬受取ポップアップを開いたかどうか
			/// </summary>
			public ObscuredBool openRewardPopupFlag
			{
				get { return _openRewardPopupFlag; }
				set { _openRewardPopupFlag = value; }
			}

			/// <summary>
			/// Only negative dates count as unset here. A date of 0 counts as started once server
			/// time reaches 0, unlike the other checks, which reject 0. The time comparison is
			/// inclusive.
			/// </summary>
			public bool CheckLotteryResultStarted()
			{
				if((int)_lotteryResultStartDate < 0)
				{
					return false;
				}

				if((int)_lotteryResultStartDate <= TimeUtil.GetServerTimeStamp())
				{
					return true;
				}

				return false;
			}
		}

		#endregion

		#region Method

		public partial class CardStorageTempData
		{
			/// <summary>
			/// 表示状態
			/// </summary>
			public Type tmpDataType;

			/// <summary>
			/// 変更するカードのIDを格納
			/// </summary>
			public int selectedId;

			/// <summary>
			/// 変更元のストレージ
			/// </summary>
			public int srcStorageId;

			/// <summary>
			/// 変更先のストレージ
			/// </summary>
			public int dstStorageId;
		}
		#endregion
	}
}
