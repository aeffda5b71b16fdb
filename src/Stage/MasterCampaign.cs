/*
 * Holds campaign bonus rows keyed by id and answers which campaigns are running now. Each Campaign
 * carries a type, a value, an image id, a weekday bit mask, and start and end strings, and
 * IsActive combines a server-time range check with that mask. The table object has two modes:
 * database-backed, with a lazy id cache and a set of known misses, or parsed in full from an
 * ArrayList. The active-campaign getters go through the dictionary property, which loads every row
 * first, and return nothing while the tutorial is unfinished.
 */
using System;
using System.Collections.Generic;

namespace Stage
{
	public class MasterCampaign : AbstractMasterData
	{
		// 有効なキャンペーンの最大数
		public const int CAMPAIGN_TYPE_NUM = (int)MasterCampaign.eCampaignType.Max;
		public const string TABLE_NAME = "campaign_bonus";

		/// <summary>
		/// キャンペーンタイプ.
		/// </summary>
		public enum eCampaignType : int
		{
			None                = 0,
			TrainingSuccess     = 1,
			TrainingSkillUp     = 2,
			TrainingSuccessSkill = 3,
			LiveMoneyConstUp	= 12,
			LiveMoneyUp         = 14,
			LiveExpUp			= 24,
			LiveLoveUp			= 34,
			LiveFanUp			= 44,
			LiveStaminaDown		= 52,
			GachaFes            = 81,
			GachaLimit          = 82,
			GachaFree           = 83,

			Max                 = 84,

			// 本来は無くていいが、ゲリラライブを引っかけるために一時的に準備しておく
			LiveGuerrila        = 99999,

			// The training campaigns MemberTop tells apart: the three training types.
			TRAINLING_SUCCESS = TrainingSuccess,
			/// <summary>
			/// Each alias shares its base member's value, so one switch cannot use both names as
			/// case labels, and ToString on such a value may print either name.
			/// </summary>
			TRAINLING_SUCCESS_EXTRA = TrainingSkillUp,
			TRAINLING_DIFFICULT_SUCCESS = TrainingSuccessSkill,
			// The live bonuses LiveSelectMusicFrameManager shows: money (two kinds, one icon),
			// exp, love and fans.
			GetGameMoneyUp100 = LiveMoneyConstUp,
			GetGameMoneyUp250 = LiveMoneyUp,
			GetUserExpUp = LiveExpUp,
			GetMemberLovePointUp = LiveLoveUp,
			GetFanPointUp = LiveFanUp,
			// guess: the code shows no number for the campaigns below. Footer looks them up by
			// every type below Max, so they take numbers below Max that no other type uses.
			LiveMember = 60,
			/// <summary>
			/// Each following member takes the previous value plus one, so LiveMember_Recruit is 61
			/// and StaminaRegeneration is 72.
			/// </summary>
			LiveMember_Recruit,
			LiveMemberGuerrila,
			LiveScore,
			LivePerformance,
			Gacha_Challenge,
			Gacha_Halloween,
			Gacha_Xmas,
			ExchangeCoin,
			Gacha_PickUp,
			Gacha_Flash,
			Gacha_Ten_Coin,
			StaminaRegeneration,
			/// <summary>
			/// END and ALL both equal Max, so a loop bounded by either stops before LiveGuerrila.
			/// </summary>
			END = Max,
			ALL = Max,
		}
		

		public class Campaign
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _type;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _value1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _imageId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _weekDay;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _startDate;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _endDate;


			/// <summary>
			/// Reads fields 0, 1 and 2, then 5 to 8; fields 3 and 4 are skipped, so a record needs
			/// at least nine fields. The parsed ints and strings convert implicitly to the obscured
			/// types on assignment.
			/// </summary>
			public Campaign(string[] record)
			{
				this._id	= int.Parse( record[0] );
				this._type  = int.Parse( record[1] );
				this._value1 = int.Parse( record[2] );
				this._imageId = int.Parse( record[5] );
				this._weekDay = int.Parse (record[6]);
				this._startDate = record[7];
				this._endDate = record[8];
			}
			
			/// <summary>
			/// The database paths pass all seven values in this order; the dates default to empty
			/// strings.
			/// </summary>
			public Campaign( int id = 0, int type = 0, int value1 = 0,
			                 int imageId = 0, int weekDay = 0, string startDate = "", string endDate = "")
			{
				this._id	= id;
				this._type  = type;
				this._value1 = value1;
				this._imageId = imageId;
				this._weekDay = weekDay;
				this._startDate = startDate;
				this._endDate = endDate;
			}
			

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id				{ get { return this._id; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt type			{ get { return this._type; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt value1			{ get { return this._value1; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt imageId		{ get { return this._imageId; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt weekDay		{ get { return this._weekDay; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString startDate   { get { return this._startDate; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString endDate		{ get { return this._endDate; } }
			

			/// <summary>
			/// キャンペーンが有効かチェックする
			/// </summary>
			/// <returns><c>true</c>有効な場合, <c>false</c>無効な場合</returns>
			public bool IsActive()
			{
				// The range check uses the server timestamp, while the day of week below comes
				// from TimeUtil.GetDateTime.
				if ( Stage.TimeUtil.IsTermTime((string)_startDate, (string)_endDate, Stage.TimeUtil.GetServerTimeStamp()) )
				{
					// 曜日もチェックする
					System.DateTime date = Stage.TimeUtil.GetDateTime();
					// weekDay is a bit mask with Monday at bit 0 through Sunday at bit 6, since
					// (DayOfWeek + 6) % 7 turns Sunday 0 into 6 and Monday 1 into 0. With weekDay
					// 96 (bits 5 and 6), a Saturday shifts by 5 to give 3, which is odd, so
					// active; a Friday shifts by 4 to give 6, which is even, so inactive.
					int today = ((int)this._weekDay >> (((int)date.DayOfWeek+6)%7))%2;
					if ( today == 1 )
					{
						return true;
					}
					else
					{
						return false;
					}
				}				
				else
				{
					return false;
				}
			}
		}
		
		/// <summary>
		/// Stays null when built from an ArrayList; Get then answers from the cache alone.
		/// </summary>
		private MasterCampaignDatabase  _db;
		private Dictionary< int, Campaign > _lazyPrimaryKeyDictionary;
		private bool   _loadFromMemory;
		private bool   _preloaded;
		
		/// <summary>
		/// Ids the database reported missing, created on the first miss; Get skips the query for
		/// them, and Unload leaves this set untouched.
		/// </summary>
		private System.Collections.Generic.HashSet< int > _notFounds;
		
		
		public MasterCampaign (MasterCampaignDatabase db)
			: base(db)
		{
			this._lazyPrimaryKeyDictionary = new Dictionary< int, Campaign >();
			this._db                    = db;
		}
		
		public MasterCampaign (System.Collections.ArrayList list)
			: base(list)
		{
			this._lazyPrimaryKeyDictionary = new Dictionary<int, Campaign>(list.Count);
			for (int i = 0, length = list.Count; i<length; ++i) {
				var ormData = new Campaign((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
					var key = (int)ormData.id;
					// Add throws ArgumentException if two records share an id.
					this._lazyPrimaryKeyDictionary.Add(key, ormData);
				
			}
			// Marking the table preloaded stops the dictionary property from calling
			// _ForcePreloadAllEntries, which needs a database.
			this._loadFromMemory = true;
			this._preloaded      = true;
		}
		
		public Dictionary< int, Campaign > dictionary {
			get {
				if (!this._preloaded) {
					this._ForcePreloadAllEntries();
				}
				
				return this._lazyPrimaryKeyDictionary;
			}
		}
		

		public Campaign Get(int id)
		{
			var key = id;
			
			Campaign ret;
			// Lookup order is cache first, then, with a database, one query unless the id is a
			// known miss; a miss is recorded and a hit joins the cache.
			if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out ret)) {
				if (this._db == null) {
					ret = null;
				} else {
					if (this._notFounds == null || !this._notFounds.Contains(key)) {
						ret = this._SelectOne(id);
						
						if (ret == null) {
							if (this._notFounds == null) {
								this._notFounds = new System.Collections.Generic.HashSet<int>();
							}
							this._notFounds.Add(key);
						} else {
							this._lazyPrimaryKeyDictionary.Add(key, ret);
						}
					}
				}
			}
			
			return ret;
		}
		
		private Campaign _SelectOne(int id)
		{
			var query = this._db.GetSelectQuery_Campaign();
			if (query == null) {
				return null;
			}
			
			// A failed bind returns null, which Get records as a miss.
			if (!query.BindInt(1, id)) {
				return null;
			}
			
			Campaign ret = null;
			if (query.Step()) {
				// Columns start at type because the id is the bound parameter; in the select-all
				// query, id is column 0 and every index shifts by one.
				var _type			  = query.GetInt(0);
				var _value1		  = query.GetInt(1);
				var _imageId		  = query.GetInt(2);
				var _weekDay		  = query.GetInt(3);
				var _startDate   = query.GetText(4);
				var _endDate		  = query.GetText(5);
				
				ret = new Campaign(id, _type, _value1, _imageId,
				                   _weekDay, _startDate, _endDate);
				
			} else {
			}
			
			// Reset rewinds the prepared statement so it can be bound and stepped again.
			query.Reset();
			return ret;
		}
		
		public override void Unload()
		{
			// An ArrayList-built table keeps its rows, since it cannot reload them.
			if (!this._loadFromMemory) {
				this._lazyPrimaryKeyDictionary.Clear();
				this._preloaded = false;
			}
		}
		
		private void _ForcePreloadAllEntries()
		{
			using (var query = this._db.GetSelectAllQuery_Campaign()) {
				while (query.Step()) {
					var _id			      = query.GetInt(0);
					var _type			  = query.GetInt(1);
					var _value1		  = query.GetInt(2);
					var _imageId		  = query.GetInt(3);
					var _weekDay		  = query.GetInt(4);
					var _startDate   = query.GetText(5);
					var _endDate		  = query.GetText(6);
					
					var key = (int)_id;
					var ormData = new Campaign(_id, _type, _value1, _imageId,
					                           _weekDay, _startDate, _endDate);
					// Rows cached earlier by Get are kept, so objects already handed out stay the
					// ones in the dictionary.
					if (!this._lazyPrimaryKeyDictionary.ContainsKey(key)) {
						this._lazyPrimaryKeyDictionary.Add(key, ormData);
					}
				}
			}
			this._preloaded = true;
		}
		

		/// <summary>
		/// 指定したキャンペーンデータを取得する
		/// </summary>
		/// <returns>キャンペーンデータ</returns>
		/// <param name="type">キャンペーンタイプ</param>
		public Campaign GetActiveCampaignData(eCampaignType type)
		{
			// チュートリアル中はキャンペーンがない
			if ( SingletonMonoBehaviour<LocalData>.instance.tutorialData.step != TutorialDefine.eTutorialStep.Finish )
			{
				return null;
			}

			// Reading dictionary loads every row on first use; the first row of the type that is
			// active is returned.
			foreach (var campaign in this.dictionary) 
			{
				// キャンペーンの順番が不定なため、限れるだけをチェックしている
				if ((int)campaign.Value.type == (int)type && campaign.Value.IsActive()) {
					return campaign.Value;
				}
			}
			return null;
		}	

		/// <summary>
		/// 曜日指定キャンペーンを差し替える場合の最優先取得
		/// </summary>
		/// <returns>曜日限定キャンペーンデータ</returns>
		public Campaign GetActiveDailyCampaignData()
		{
			// チュートリアル中はキャンペーンがない
			if ( SingletonMonoBehaviour<LocalData>.instance.tutorialData.step != TutorialDefine.eTutorialStep.Finish )
			{
				return null;
			}
			
			foreach (var campaign in this.dictionary) 
			{
				// Only a LiveMoneyConstUp campaign whose value1 is 1 qualifies; the first such
				// active row in enumeration order is returned.
				if (campaign.Value.IsActive() 
				    && (int)campaign.Value.type == (int)eCampaignType.LiveMoneyConstUp
				    && (int)campaign.Value.value1 == 1) 
				{
					return campaign.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// 有効なキャンペーンリストデータを取得する
		/// </summary>
		/// <returns>キャンペーンリストデータ(無ければ空)</returns>
		public List<Campaign> GetActiveDailyCampaignDataList()
		{
			// A fresh list is returned in every case: empty, never null, when the tutorial is
			// unfinished or nothing is active.
			List<Campaign> campaignList = new List<Campaign> ();

			// チュートリアル中はキャンペーンがない
			if ( SingletonMonoBehaviour<LocalData>.instance.tutorialData.step != TutorialDefine.eTutorialStep.Finish )
			{
				return campaignList;
			}
			
			foreach (var campaign in this.dictionary) 
			{
				// Every active campaign is collected, whatever its type, in dictionary enumeration
				// order.
				if (campaign.Value.IsActive()) {
					campaignList.Add(campaign.Value);
				}
			}

			if (campaignList.Count == 0) {
				return campaignList;
			}
			
			return campaignList;
		}


		/// <summary>
		/// キャンペーン種別 (eCampaignType)
		/// </summary>
		public static class Type
		{
			/// <summary>
			/// Int forms of four enum members, for comparing with (int)campaign.type without
			/// casting the enum as well.
			/// </summary>
			public const int DAILY_WIN_GOLD = (int)eCampaignType.LiveMoneyConstUp;
			public const int DAILY_GET_GOLD = (int)eCampaignType.LiveMoneyUp;
			public const int DAILY_GET_EXP = (int)eCampaignType.LiveExpUp;
			public const int FAN_CAMPAIGN = (int)eCampaignType.LiveFanUp;
		}
	}
}
