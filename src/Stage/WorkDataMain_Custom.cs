/*
 * Holds in-memory player state for a lottery campaign and a card album, with values kept in
 * anti-cheat obscured types. WorkLotteryData.SetData looks up a campaign in master data and builds
 * a LotteryData snapshot. GetPeriod, the animation check and GetHighestRewardType then read that
 * snapshot.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Stage
{
	public class WorkLotteryData
	{
		/// <summary>
		/// Item id whose held count gates the finish-animation check.
		/// </summary>
		const int LOTTERY_ITEM_ID = 5001;
		public class LotteryData
		{
			public class RewardData
			{
				public RewardData()
				{

				}
			}
			ObscuredInt _campaignId;
			public ObscuredInt campaignId
			{
				get { return _campaignId; }
				set { _campaignId = value; }
			}
			ObscuredInt _campaignPeriod;
			public ObscuredInt campaignPeriod
			{
				get { return _campaignPeriod; }
				set { _campaignPeriod = value; }
			}
			ObscuredString _campaignStartDate;
			public ObscuredString campaignStartDate
			{
				get { return _campaignStartDate; }
				set { _campaignStartDate = value; }
			}
			ObscuredString _campaignEndDate;
			public ObscuredString campaignEndDate
			{
				get { return _campaignEndDate; }
				set { _campaignEndDate = value; }
			}
			ObscuredString _resultStartDate;
			public ObscuredString resultStartDate
			{
				get { return _resultStartDate; }
				set { _resultStartDate = value; }
			}
			ObscuredString _resultEndDate;
			public ObscuredString resultEndDate
			{
				get { return _resultEndDate; }
				set { _resultEndDate = value; }
			}
			List<RewardData> _rewards;
			public List<RewardData> rewards
			{
				get { return _rewards; }
				set { _rewards = value; }
			}
			//10連報酬の報酬を交換した回数
			Dictionary<ObscuredInt, ObscuredInt> _getRewardsDic;
			public Dictionary<ObscuredInt, ObscuredInt> getRewardsDic
			{
				get { return _getRewardsDic; }
				set { _getRewardsDic = value; }
			}

			//コンストラクタ
			public LotteryData(MasterSpCampaign.SpCampaign masterSpCampaign, int period)
			{
				campaignId = masterSpCampaign.id;
				campaignPeriod = period;
				campaignStartDate = masterSpCampaign.campaignStart;
				campaignEndDate = masterSpCampaign.campaignEnd;
				resultStartDate = masterSpCampaign.resultStart;
				resultEndDate = masterSpCampaign.resultEnd;
				// Starts empty, so GetHighestRewardType finds a non-null dictionary after
				// construction. The rewards list is not assigned here.
				getRewardsDic = new Dictionary<ObscuredInt, ObscuredInt>();
			}
		}

		MasterSpCampaign.SpCampaign _campaignData;
		LotteryData _lotteryData;
		public LotteryData lotteryData
		{
			get { return _lotteryData; }
			set { _lotteryData = value; }
		}

		public void SetData(int id, int period)
		{
			_campaignData = MasterDataManager.instance.masterSpCampaign.Get(id);
			// If the id is absent from master data, _lotteryData keeps its previous value, or
			// stays null so GetPeriod reports NotOpen.
			if (_campaignData != null)
			{
				_lotteryData = new LotteryData(_campaignData, period);
			}
		}

		//抽選限定期間選択
		public enum eCampaignPeriod
		{
			Teaser = 10,
			Campaign = 20,
			Calc = 30,
			Reward = 40,
			AutoReward = 50,
			NotOpen = 100,
			Maintenance = 200,
		}

		//現在の期間を取得
		public eCampaignPeriod GetPeriod()
		{
			if (_lotteryData == null)
			{
				return eCampaignPeriod.NotOpen;
			}

			// The stored int is cast directly, so period 40 gives Reward. A number outside the
			// enum still casts without error.
			return (eCampaignPeriod)(int)_lotteryData.campaignPeriod;
		}

		//アイテム報酬取得演出を端末上でやらなければいけないかどうかの判定
		public bool CheckLotteryFinishAnimeEnabled()
		{
			WorkItemData.ItemData itemData;
			if (WorkDataManager.instance.itemData.dictionary.TryGetValue(LOTTERY_ITEM_ID, out itemData))
			{
				if (itemData.num > 0)
				{
					// Needs a positive count of item 5001, plus either the Reward period or a
					// result already started in TempData. Every other path returns false.
					if (GetPeriod() == eCampaignPeriod.Reward 
						|| TempData.instance.lotteryTempData.CheckLotteryResultStarted()
					)
					{
						return true;
					}
				}
			}
			return false;
		}

		//今もらえる最高レアリティを取得
		public int GetHighestRewardType()
		{
			if (lotteryData.getRewardsDic == null)
			{
				return 0;
			}
			// Returns the smallest key, so keys {3, 1, 2} give 1. An empty dictionary leaves the
			// starting 100, and a null one gives 0.
			int rewardType = 100;
			foreach (ObscuredInt type in lotteryData.getRewardsDic.Keys)
			{
				if (type < rewardType)
				{
					rewardType = type;
				}
			}
			return rewardType;
		}
	}

	public class WorkAlbumData
	{
		/// <summary>
		/// Keyed by card id and exposed without a setter, so callers mutate this single instance.
		/// </summary>
		Dictionary<int, AlbumData> _dictionary = new Dictionary<int, AlbumData>();
		public Dictionary<int, AlbumData> dictionary
		{
			get { return _dictionary; }
		}

		public class AlbumData
		{
			ObscuredInt _cardId;
			ObscuredInt _love;
			ObscuredBool _isLoveMax;

			/// <summary>
			/// love defaults to 0 when omitted. cardId has no setter, so it is fixed after
			/// construction.
			/// </summary>
			public AlbumData(int cardId,  bool isLoveMax, int love = 0)
			{
				this._cardId = cardId;
				this._isLoveMax = isLoveMax;
				this._love = love;
			}

			public ObscuredInt cardId
			{
				get { return _cardId; }
			}
			public ObscuredInt love
			{
				set { _love = value; }
				get { return _love; }
			}
			public ObscuredBool isLoveMax
			{
				set { _isLoveMax = value; }
				get { return _isLoveMax; }
			}
		}
	}
}
