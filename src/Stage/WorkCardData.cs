/*
 * Keeps the player's cards in a dictionary keyed by serial id and wraps each card so its master
 * rows (card, character, rarity, lesson type, evolve items, skills) can be read and its stats
 * computed. A CardData is filled by SetCardId, which first wipes the user state and then resolves
 * every master row from the card id. After that, the exp, level and love setters rebuild the four
 * stored parameters from the card's min and max values. GetParam and GetTotalParam add potential
 * bonuses on top of those parameters, taken either from the shared character data or from levels
 * stored on the card. The level, exp and love setters read _masterCard directly, so SetCardId must
 * succeed before they are used.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage{
	public class WorkCardData{
		/// <summary>
		/// Keys 1 to 3 used in the evolve item id and count dictionaries; GetEvolveItemId and
		/// GetEvolveItemNum must be called with one of these values.
		/// </summary>
		public enum eEvolveItem
		{
			EvolveItem_1 = 1,
			EvolveItem_2,
			EvolveItem_3
		}
		
		/// <summary>
		/// One user card: the master rows it resolved from its card id, plus its user state (serial
		/// id, exp, level, love, lesson step, flags) and the four computed parameters, all held in
		/// anti-cheat obscured types.
		/// </summary>
		public class CardData{
			/// <summary>
			/// 属性 (GetAttribute: the values of GameDefine.eAttributeType)
			/// </summary>
			public enum Attribute
			{
				PURE = (int)GameDefine.eAttributeType.Cute,
				COOL = (int)GameDefine.eAttributeType.Cool,
				PASSION = (int)GameDefine.eAttributeType.Passion,
			}

			static readonly float _roundFloat = 100f;
			static readonly float _decimalPoint = 0.1f;
			/// <summary>
			/// Marker value for the potential array. While _potential[0] holds it, the card counts
			/// as the player's own, and GetParam and GetTotalParam read potential levels from the
			/// shared character data instead of from this card.
			/// </summary>
			static readonly int _myPotential = -1;
			
			MasterCardData.CardData _masterCard;//カードマスターデータ
			MasterCharaData.CharaData _masterChara;//キャラマスターデータ
			MasterCardRarity.CardRarity _masterRarity;//カードレア度マスターデータ
			
			MasterCardEvolveItem.CardEvolveItem _masterEvolveItem;
			/// <summary>
			/// Filled by SetCardId only for cards whose master evolutionType is above zero. Both
			/// dictionaries use the eEvolveItem values 1 to 3 as keys.
			/// </summary>
			Dictionary< int , int > _evolveItemIdList = new Dictionary< int , int >();
			Dictionary< int , int > _evolveItemNumList = new Dictionary< int , int >();
			
			MasterStarLessonType.StarLessonType _starLessonType;//レッスンレベルマスター
			
			LeaderSkillData _leaderSkillData;//リーダースキルマスターデータ
			SpecialLeaderSkillData _specialLeaderSkillData;//リーダースキルマスターデータ
			
			LiveSkillData _liveSkillData;//ライブスキルマスターデータ
			
			ObscuredInt _serialId;//ユーザーのカードID
			ObscuredInt _level;//レベル
			ObscuredInt _exp;//経験値
			ObscuredInt _step;//スター
			ObscuredInt _love;//親愛度
			ObscuredInt _skillLevel;//スキルレベル
			
			/// <summary>
			/// Base parameters indexed 0 life, 1 vocal, 2 dance, 3 visual, as in PARAM_TYPE. The
			/// level and love setters rebuild them, and SetData copies them over from another card.
			/// </summary>
			ObscuredInt[] _param = new ObscuredInt[ 4 ];//パラメータ
			/// <summary>
			/// Potential levels read in the order 0 vocal, 1 dance, 2 visual, 3 life, which is not
			/// the order used by _param. Index 0 also doubles as the own-card marker.
			/// </summary>
			ObscuredInt[] _potential = new ObscuredInt[ 4 ];//特技レベル
			
			ObscuredBool _isLeader;
			ObscuredBool _isUnit;
			ObscuredBool _isFavorite;
			ObscuredBool _isProtect;
			/// <summary>
			/// Both live flags start true. ResetParameter does not touch them.
			/// </summary>
			ObscuredBool _is2DLiveEnable = true;
			ObscuredBool _is3DLiveEnable = true;
			ObscuredLong _getTime;
			
			/// <summary>
			/// Zero places the card in the member list read by GetMemberCount, GetMemberList and
			/// GetMemberKeyValuePairList.
			/// </summary>
			ObscuredInt _cardStorageIndex = 0;
			
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public CardData(){
				// Every new card starts with all four potentials at the marker, so it is treated
				// as the player's own card until SetPotential writes a real level to index 0.
				_potential[ 0 ] = _myPotential;
				_potential[ 1 ] = _myPotential;
				_potential[ 2 ] = _myPotential;
				_potential[ 3 ] = _myPotential;
			}
			
			/// <summary>
			/// 固有ID取得
			/// </summary>
			public ObscuredInt GetCardId()
			{
				// This getter and the card getters below return 0 or an empty string while no
				// master card row has been assigned, for example on a fresh CardData such as
				// dummyCardData.
				return _masterCard != null ? (int)_masterCard.id : 0;
			}
			
			/// <summary>
			/// 名前取得
			/// </summary>
			public ObscuredString GetName()
			{
				return _masterCard != null ? (string)_masterCard.name : string.Empty;
			}
			/// <summary>
			/// ポーズ取得
			/// </summary>
			public ObscuredInt GetPose()
			{
				return _masterCard != null ? (int)_masterCard.pose : 0;
			}
			/// <summary>
			/// 場所取得
			/// </summary>
			public ObscuredInt GetPlace()
			{
				return _masterCard != null ? (int)_masterCard.place : 0;
			}
			/// <summary>
			/// 進化id
			/// </summary>
			public ObscuredInt GetEvolutionId()
			{
				return _masterCard != null ? (int)_masterCard.evolutionId : 0;
			}
			/// <summary>
			/// シリーズID取得
			/// </summary>
			public ObscuredInt GetSeriesId()
			{
				return _masterCard != null ? (int)_masterCard.seriesId : 0;
			}
			/// <summary>
			/// CD_id取得
			/// </summary>
			public ObscuredInt GetAlbumId()
			{
				return _masterCard != null ? (int)_masterCard.albumId : 0;
			}
			/// <summary>
			/// 属性取得
			/// 1:Cute>2:Cool>3:Passion>1
			/// </summary>
			public ObscuredInt GetAttribute()
			{
				return _masterCard != null ? (int)_masterCard.attribute : 0;
			}
			/// <summary>
			/// 標準値HP Min
			/// </summary>
			public ObscuredInt GetHpMin()
			{
				return _masterCard != null ? (int)_masterCard.hpMin : 0;
			}
			/// <summary>
			/// 標準値HP Max
			/// </summary>
			public ObscuredInt GetHpMax()
			{
				return _masterCard != null ? (int)_masterCard.hpMax : 0;
			}
			/// <summary>
			/// 標準値ボーカル Min
			/// </summary>
			public ObscuredInt GetVocalMin()
			{
				return _masterCard != null ? (int)_masterCard.vocalMin : 0;
			}
			/// <summary>
			/// 標準値ボーカル Max
			/// </summary>
			public ObscuredInt GetVocalMax()
			{
				return _masterCard != null ? (int)_masterCard.vocalMax : 0;
			}
			/// <summary>
			/// 標準値だんす Min
			/// </summary>
			public ObscuredInt GetDanceMin()
			{
				return _masterCard != null ? (int)_masterCard.danceMin : 0;
			}
			/// <summary>
			/// 標準値だんす Max
			/// </summary>
			public ObscuredInt GetDanceMax()
			{
				return _masterCard != null ? (int)_masterCard.danceMax : 0;
			}
			/// <summary>
			/// 標準値ビジュアル Min
			/// </summary>
			public ObscuredInt GetVisualMin()
			{
				return _masterCard != null ? (int)_masterCard.visualMin : 0;
			}
			/// <summary>
			/// 標準値ビジュアル Max
			/// </summary>
			public ObscuredInt GetVisualMax()
			{
				return _masterCard != null ? (int)_masterCard.visualMax : 0;
			}
			/// <summary>
			/// ボーナスHP
			/// </summary>
			public ObscuredInt GetBonusHp()
			{
				return _masterCard != null ? (int)_masterCard.bonusHp : 0;
			}
			/// <summary>
			/// ボーナスボーカル
			/// </summary>
			public ObscuredInt GetBonusVocal()
			{
				return _masterCard != null ? (int)_masterCard.bonusVocal : 0;
			}
			/// <summary>
			/// ボーナスだんす
			/// </summary>
			public ObscuredInt GetBonusDance()
			{
				return _masterCard != null ? (int)_masterCard.bonusDance : 0;
			}
			/// <summary>
			/// ボーナスビジュアル
			/// </summary>
			public ObscuredInt GetBonusVisual()
			{
				return _masterCard != null ? (int)_masterCard.bonusVisual : 0;
			}
			/// <summary>
			/// 初回限定onStoryId
			/// </summary>
			public ObscuredInt GetOpenStroyId()
			{
				return _masterCard != null ? (int)_masterCard.openStoryId : 0;
			}
			/// <summary>
			/// ライブスキルid
			/// </summary>
			public ObscuredInt GetLiveSkillId()
			{
				return _masterCard != null ? (int)_masterCard.liveSkillId : 0;
			}
			/// <summary>
			/// ソロLiveの設定
			/// </summary>
			public ObscuredInt GetSoloValue()
			{
				return _masterCard != null ? (int)_masterCard.soloValue : 0;
			}
			/// <summary>
			/// キャラID
			/// </summary>
			public ObscuredInt GetCharaId()
			{
				// Character getters fall back to 0 or an empty string because SetCardId sets
				// _masterChara to null when the card's charaId is 0.
				return _masterChara != null ? (int)_masterChara.charaId : 0;
			}
			/// <summary>
			/// キャラ名
			/// </summary>
			public ObscuredString GetCharaName()
			{
				return _masterChara != null ? (string)_masterChara.name : string.Empty;
			}
			/// <summary>
			/// キャラ名かな
			/// </summary>
			public ObscuredString GetCharaNameKana()
			{
				return _masterChara != null ? (string)_masterChara.nameKana : string.Empty;
			}
			/// <summary>
			/// 年齢
			/// </summary>
			public ObscuredInt GetAge()
			{
				return _masterChara != null ? (int)_masterChara.age : 0;
			}
			/// <summary>
			/// 年齢テキスト
			/// </summary>
			public ObscuredString GetAgeText()
			{
				return _masterChara != null ? _masterChara.age_text : string.Empty;
			}
			/// <summary>
			/// 出身地
			/// </summary>
			public ObscuredInt GetHomeTown()
			{
				return _masterChara != null ? (int)_masterChara.homeTown : 0;
			}
			/// <summary>
			/// 出身地テキスト
			/// </summary>
			public ObscuredString GetHomeTownText()
			{
				return _masterChara != null ? _masterChara.home_town_text : string.Empty;
			}
			/// <summary>
			/// 身長
			/// </summary>
			public ObscuredInt GetHeight()
			{
				return _masterChara != null ? (int)_masterChara.height : 0;
			}
			/// <summary>
			/// 身長テキスト
			/// </summary>
			public ObscuredString GetHeightText()
			{
				return _masterChara != null ? _masterChara.height_text : string.Empty;
			}
			/// <summary>
			/// 体重
			/// </summary>
			public ObscuredInt GetWeight()
			{
				return _masterChara != null ? (int)_masterChara.weight : 0;
			}
			/// <summary>
			/// 体重テキスト
			/// </summary>
			public ObscuredString GetWeightText()
			{
				return _masterChara != null ? _masterChara.weight_text : string.Empty;
			}
			/// <summary>
			/// スリーサイズ1
			/// </summary>
			public ObscuredInt GetBodySize1()
			{
				return _masterChara != null ? (int)_masterChara.bodySize1 : 0;
			}
			/// <summary>
			/// スリーサイズ1テキスト
			/// </summary>
			public ObscuredString GetBodySize1Text()
			{
				return _masterChara != null ? _masterChara.body_size_1_text : string.Empty;
			}
			/// <summary>
			/// スリーサイズ2
			/// </summary>
			public ObscuredInt GetBodySize2()
			{
				return _masterChara != null ? (int)_masterChara.bodySize2 : 0;
			}
			/// <summary>
			/// スリーサイズ2テキスト
			/// </summary>
			public ObscuredString GetBodySize2Text()
			{
				return _masterChara != null ? _masterChara.body_size_2_text : string.Empty;
			}
			/// <summary>
			/// スリーサイズ3
			/// </summary>
			public ObscuredInt GetBodySize3()
			{
				return _masterChara != null ? (int)_masterChara.bodySize3 : 0;
			}
			/// <summary>
			/// スリーサイズ3テキスト
			/// </summary>
			public ObscuredString GetBodySize3Text()
			{
				return _masterChara != null ? _masterChara.body_size_3_text : string.Empty;
			}
			/// <summary>
			/// 誕生月
			/// </summary>
			public ObscuredInt GetBirthMonth()
			{
				return _masterChara != null ? (int)_masterChara.birthMonth : 0;
			}
			/// <summary>
			/// 誕生月テキスト
			/// </summary>
			public ObscuredString GetBirthMonthText()
			{
				return _masterChara != null ? _masterChara.birth_month_text : string.Empty;
			}
			/// <summary>
			/// 誕生日
			/// </summary>
			public ObscuredInt GetBirthDay()
			{
				return _masterChara != null ? (int)_masterChara.birthDay : 0;
			}
			/// <summary>
			/// 誕生日テキスト
			/// </summary>
			public ObscuredString GetBirthDayText()
			{
				return _masterChara != null ? _masterChara.birth_day_text : string.Empty;
			}
			/// <summary>
			/// 誕生日　かどうか
			/// </summary>
			public ObscuredBool IsBirthDay()
			{
				// Delegates to the character row. A card with no character is never on its
				// birthday.
				return _masterChara != null ? _masterChara.IsBirthDay() : false;
			}
			/// <summary>
			/// 星座
			/// </summary>
			public ObscuredInt GetConstellation()
			{
				return _masterChara != null ? (int)_masterChara.constellation : 0;
			}
			/// <summary>
			/// 星座テキスト
			/// </summary>
			public ObscuredString GetConstellationText()
			{
				return _masterChara != null ? _masterChara.constellation_text : string.Empty;
			}
			/// <summary>
			/// 血液型
			/// </summary>
			public ObscuredInt GetBloodType()
			{
				return _masterChara != null ? (int)_masterChara.bloodType : 0;
			}
			/// <summary>
			/// 血液型テキスト
			/// </summary>
			public ObscuredString GetBloodTypeText()
			{
				return _masterChara != null ? _masterChara.blood_type_text : string.Empty;
			}
			/// <summary>
			/// 利き手
			/// </summary>
			public ObscuredInt GetHand()
			{
				return _masterChara != null ? (int)_masterChara.hand : 0;
			}
			/// <summary>
			/// 利き手テキスト
			/// </summary>
			public ObscuredString GetHandText()
			{
				return _masterChara != null ? _masterChara.hand_text : string.Empty;
			}
			/// <summary>
			/// 好きなもの
			/// </summary>
			public ObscuredString GetFavorite()
			{
				return _masterChara != null ? (string)_masterChara.favorite : string.Empty;
			}
			/// <summary>
			/// ボイス
			/// </summary>
			public ObscuredString GetVoice()
			{
				return _masterChara != null ? (string)_masterChara.voice : string.Empty;
			}
			/// <summary>
			/// ボーンタイプ
			/// </summary>
			public ObscuredString GetBoneType()
			{
				return _masterChara != null ? _masterChara.boneType : string.Empty;
			}
			/// <summary>
			/// モデルデータ身長ID
			/// </summary>
			public ObscuredInt GetModelHeightId()
			{
				return _masterChara != null ? (int)_masterChara.modelHeightId : 0;
			}
			/// <summary>
			/// モデルデータ体重ID
			/// </summary>
			public ObscuredInt GetModelWeightId()
			{
				return _masterChara != null ? (int)_masterChara.modelWeightId : 0;
			}
			/// <summary>
			/// モデルデータバストID
			/// </summary>
			public ObscuredInt GetModelBustId()
			{
				return _masterChara != null ? (int)_masterChara.modelBustId : 0;
			}
			/// <summary>
			/// モデルデータスキンID
			/// </summary>
			public ObscuredInt GetModelSkinId()
			{
				return _masterChara != null ? (int)_masterChara.modelSkinId : 0;
			}
			/// <summary>
			/// モデルデータカラーID
			/// </summary>
			public ObscuredInt GetModelColorId()
			{
				// Derived from the attribute rather than from the character row. Attribute 1 gives
				// 0, 2 gives 1 and 3 gives 2. A card without a master row also gives 0, which is
				// the same result as attribute 1.
				return _masterCard != null ? _masterCard.attribute - 1 : 0;
			}
			/// <summary>
			/// レア度
			/// </summary>
			public ObscuredInt GetRarity()
			{
				// Rarity getters return 0 when the card's rarity is 0, because SetCardId then
				// leaves _masterRarity null. That 0 also feeds into level caps, stat interpolation
				// and experience lookup.
				return _masterRarity != null ? (int)_masterRarity.rarity : 0;
			}
			/// <summary>
			/// 標準レベル上限
			/// </summary>
			public ObscuredInt GetBaseMaxLevel()
			{
				// Caps the CalcLevel loop and acts as the top of the CalcStatus interpolation.
				return _masterRarity != null ? (int)_masterRarity.baseMaxLevel : 0;
			}
			/// <summary>
			/// 基準好感度上限
			/// </summary>
			public ObscuredInt GetLoveMax(){
				return _masterRarity != null ? (int)_masterRarity.maxLove : 0;	
			}
			/// <summary>
			/// 売却額
			/// </summary>
			public ObscuredInt GetBasePrice(){
				return _masterRarity != null ? (int)_masterRarity.baseGiveMoney : 0;	
			}
			/// <summary>
			/// 売却経験値
			/// </summary>
			public ObscuredInt GetBaseExp(){
				return _masterRarity != null ? (int)_masterRarity.baseGiveExp : 0;	
			}
			
			/// <summary>
			/// レッスンレベル上限
			/// </summary>
			public ObscuredInt GetMaxStarRank()
			{
				// Lesson rank bounds come from the star lesson type row and are 0 when the card's
				// starLessonType is 0.
				return _starLessonType != null ? (int)_starLessonType.maxRank : 0;
			}
			/// <summary>
			/// レッスンレベル下限
			/// </summary>
			public ObscuredInt GetMinStarRank()
			{
				return _starLessonType != null ? (int)_starLessonType.minRank : 0;
			}
			
			/// <summary>
			/// 進化素材取得
			/// </summary>
			public ObscuredInt GetEvolveItemId( int index )
			{
				// Uses the dictionary indexer, so an index other than 1, 2 or 3 throws
				// KeyNotFoundException whenever an evolve row is present.
				return _masterEvolveItem != null ? _evolveItemIdList[ index ] : 0;
			}
			/// <summary>
			/// 進化素材個数取得
			/// </summary>
			public ObscuredInt GetEvolveItemNum( int index )
			{
				return _masterEvolveItem != null ? _evolveItemNumList[ index ] : 0;
			}
			
			/// <summary>
			/// 進化カードかどうか
			/// </summary>
			public ObscuredBool IsEvolveCard()
			{
				// A card whose id equals its series id counts as not evolved. With no master row
				// both ids are 0, so the result is false.
				return (int)GetSeriesId() == (int)GetCardId() ? false : true;
			}
			
			/// <summary>
			/// リーダースキルデータ取得
			/// </summary>
			public LeaderSkillData leaderSkillData
			{
				// Null when the card's master leaderSkillId is 0.
				get {
					return _leaderSkillData;
				}
			}
			
			/// <summary>
			/// スペシャルリーダースキルデータ取得
			/// </summary>
			public SpecialLeaderSkillData specialLeaderSkillData
			{
				// Non-null only when the leader skill row carries a specialId above 0.
				get {
					return _specialLeaderSkillData;
				}
			}
			
			/// <summary>
			/// ライブデータ取得
			/// </summary>
			public LiveSkillData liveSkillData
			{
				// Null when the card's master liveSkillId is 0. Otherwise its level is set by
				// SetLiveSkillLevel or SetData.
				get {
					return _liveSkillData;
				}
			}
			
			/// <summary>
			/// ユーザーカードID
			/// </summary>
			public ObscuredInt serialId{
				// The same value WorkCardData uses as the dictionary key in AddCardData.
				get {
					return _serialId;
				}
				set {
					_serialId = value;
				}
			}
			/// <summary>
			/// レベル
			/// </summary>
			public ObscuredInt level
			{
				get {
					return _level;
				}
				// Stores the level and linearly rebuilds all four parameters from the master min
				// and max values. For example, with hpMin 100, hpMax 200, a base max level of 10
				// and level 5, the result is ceil(100 / 9 * 4) + 100 = 145. This throws if no
				// master card is assigned.
				set {
					
					_level = value;
					
					// Returns 0 when there is no rarity row. In that case CalcStatus returns the
					// max value for any level of 1 or more.
					int baseMaxLevel = GetBaseMaxLevel();
					
					_param[ 0 ] = CalcStatus( _masterCard.hpMin , _masterCard.hpMax , value , baseMaxLevel );
					_param[ 1 ] = CalcStatus( _masterCard.vocalMin , _masterCard.vocalMax , value , baseMaxLevel );
					_param[ 2 ] = CalcStatus( _masterCard.danceMin , _masterCard.danceMax , value , baseMaxLevel );
					_param[ 3 ] = CalcStatus( _masterCard.visualMin , _masterCard.visualMax , value , baseMaxLevel );
					
					// The master bonus is added only once love reaches the rarity's love cap.
					// Without a rarity row the cap is 0, so the bonus is always added.
					if( _love >= GetLoveMax() )
					{
						_param[ 0 ] += GetBonusHp();
						_param[ 1 ] += GetBonusVocal();
						_param[ 2 ] += GetBonusDance();
						_param[ 3 ] += GetBonusVisual();
					}
				}
			}
			/// <summary>
			/// 経験値
			/// </summary>
			public ObscuredInt exp
			{
				get {
					return _exp;
				}
				// Derives the level from the incoming exp and runs the level setter, which
				// rebuilds the parameters, before storing the exp. Setting exp therefore always
				// overwrites any level set earlier.
				set {
					int level = CalcLevel((int)value);
					this.level = level;
					_exp = value;
				}
			}
			/// <summary>
			/// レッスンレベル
			/// </summary>
			public ObscuredInt step
			{
				get {
					// _step is stored relative to the minimum lesson rank. For example, with a min
					// rank of 1 and _step 0 this reports 1.
					return _step + GetMinStarRank();
				}
				set {
					_step = value;
				}
			}
			
			/// <summary>
			/// Raw stored step without the minimum rank offset. SetData copies this value rather
			/// than step so the offset is not applied twice.
			/// </summary>
			public ObscuredInt starLessonStep{
				get {
					return _step;
				}
			}
			
			/// <summary>
			/// パラーメータ取得
			/// </summary>
			public ObscuredInt GetParam( int param ){

				// Index 4 returns the total of vocal, dance and visual including their bonuses.
				// Indices 0 to 3 select life, vocal, dance and visual.
				if( param == 4 ){
					return GetTotalParam();
				}

				int potential = 0;
				GameDefine.ePotentialType pType = GameDefine.ePotentialType.Vocal;
				
				
				// Own card: the latest potential levels come from the shared character data. If
				// that data is empty or has no row for this character, the base parameter is
				// returned with no bonus.
				if( _potential[ 0 ] == _myPotential)
				{
					//自分のカードはキャラデータの特技から取得する
					Dictionary<int, WorkCharaData.CharaData> friendData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary;
					//配列が空なので所持データ扱い
					if( friendData.Count == 0)
						return _param[ param ];
					
					WorkCharaData.CharaData charaData = null;
					friendData.TryGetValue(GetCharaId(), out charaData);
					if( charaData == null)
						return _param[ param ];
					
					switch( param )
					{
					// Maps each parameter index to the matching character potential level and
					// potential type.
					case 1 : potential = charaData.potentialVocalLevel; pType = GameDefine.ePotentialType.Vocal; break;
					case 2 : potential = charaData.potentialDanceLevel; pType = GameDefine.ePotentialType.Dance; break;
					case 3 : potential = charaData.potentialVisualLevel; pType = GameDefine.ePotentialType.Visual; break;
					case 0 : potential = charaData.potentialLifeLevel; pType = GameDefine.ePotentialType.Life; break;
					}
				}
				else
				{
					//友人データから取得
					switch( param )
					{
					// Card that holds stored potentials: note that _potential[0] is vocal, while
					// _param[0] is life.
					case 1 : potential = _potential[ 0 ]; pType = GameDefine.ePotentialType.Vocal; break;
					case 2 : potential = _potential[ 1 ]; pType = GameDefine.ePotentialType.Dance; break;
					case 3 : potential = _potential[ 2 ]; pType = GameDefine.ePotentialType.Visual;break;
					case 0 : potential = _potential[ 3 ]; pType = GameDefine.ePotentialType.Life; break;
					}
				}
				
				// The bonus depends on the potential type, the potential level and the card's
				// rarity, and is added to the stored base value.
				int additional = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.GetAdditionalPotentialStatus(
					pType,
					potential,
					GetRarity());
				
				return _param[ param ] + additional;
			}
			
			/// <summary>
			/// 特技レベル取得
			/// </summary>
			public ObscuredInt[] potential
			{
				// Returns the live array, so writes made through it change this card and can
				// switch it between own-card and stored-potential handling.
				get {
					return _potential;
				}
			}
			
			/// <summary>
			/// POTValueセット
			/// </summary>
			public void SetPotential( GameDefine.ePotentialType pType , int potential )
			{
				// Writes at the enum's integer value. Any value other than the marker at index 0
				// makes the card use its stored potentials.
				_potential[ (int)pType ] = potential;
			}
			
			/// <summary>
			/// 友人Dataかどうか
			/// </summary>
			public bool isFriendData()
			{
				// True whenever index 0 holds anything other than the marker.
				return _potential[ 0 ] == _myPotential ? false : true;
			}
			
			/// <summary>
			/// トータルパラメータ取得
			/// </summary>
			public ObscuredInt GetTotalParam()
			{
				//計算しながら返す
				GameDefine.ePotentialType pType = GameDefine.ePotentialType.Vocal;
				// Sums vocal, dance and visual plus each one's potential bonus. Life is never
				// included.
				int potential = 0;
				int rarity = GetRarity();
				
				int vocal = 0;
				int dance = 0;
				int visual = 0;
				
				// 自分のカードは最新を参照する
				if(_potential[0] == _myPotential)
				{
					Dictionary<int, WorkCharaData.CharaData> myData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary;
					
					// 万が一キャラデータがなかったらもとに戻す
					if(myData.Count == 0){
						// With no character data loaded, only the base sum is returned, without
						// bonuses.
						return _param[ 1 ] + _param[ 2 ] + _param[ 3 ];
					}
					
					// Uses the dictionary indexer, so the character must be present in the data
					// whenever the data is non-empty. This differs from GetParam, which uses
					// TryGetValue.
					WorkCharaData.CharaData chara = myData[GetCharaId()];
					
					potential = chara.potentialVocalLevel;
					pType = GameDefine.ePotentialType.Vocal;
					vocal = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.GetAdditionalPotentialStatus(pType, potential, rarity);
					
					potential = chara.potentialDanceLevel;
					pType = GameDefine.ePotentialType.Dance;
					dance = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.GetAdditionalPotentialStatus(pType, potential, rarity);
					
					potential = chara.potentialVisualLevel;
					pType = GameDefine.ePotentialType.Visual;
					visual = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.GetAdditionalPotentialStatus(pType, potential, rarity);
				}
				else {
					// Stored potentials are read in the same order as in GetParam: 0 vocal, 1
					// dance, 2 visual.
					potential = _potential[ 0 ];
					pType = GameDefine.ePotentialType.Vocal;
					vocal = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.GetAdditionalPotentialStatus(pType, potential, rarity);
					
					potential = _potential[ 1 ];
					pType = GameDefine.ePotentialType.Dance;
					dance = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.GetAdditionalPotentialStatus(pType, potential, rarity);
					
					potential = _potential[ 2 ];
					pType = GameDefine.ePotentialType.Visual;
					visual = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.GetAdditionalPotentialStatus(pType, potential, rarity);
				}
				

				return _param[ 1 ] + _param[ 2 ] + _param[ 3 ] +
					vocal + dance + visual;
			}
			
			/// <summary>
			/// 指定レベルのパラメータを算出
			/// </summary>
			public ObscuredInt CalcStatus( int min , int max , int nowLevel , int maxLevel)
			{
				int value = 0;

				if( maxLevel > nowLevel ){
					// Interpolates from min at level 1 to max at maxLevel and rounds up. Levels at
					// or above maxLevel return max. For example, min 50, max 80, maxLevel 40 and
					// level 20 gives ceil(30 / 39 * 19) + 50 = ceil(14.6) + 50 = 65.
					value = (Mathf.CeilToInt( (float)(max - min) / (float)( maxLevel - 1 ) * ( nowLevel - 1 ) )+ min );
				}
				else{
					value = max;
				}
				
				return value;
			}
			
			/// <summary>
			/// 指定の経験値のレベルを計算
			/// </summary>
			public ObscuredInt CalcLevel( int exp )
			{
				// Starts at level 1 and climbs while exp meets the requirement that CalcLevelToExp
				// reports for the next level, never passing the base max level. If level 2 needed
				// 100 and level 3 needed 250, an exp of 180 would give level 2. With a max level
				// of 0 the result is 1.
				int level = 1;
				int total = 0;
				
				while( level < GetBaseMaxLevel() )
				{
					total = CalcLevelToExp( level + 1 );
					
					if( exp >= total )
					{
						level++;
					}
					else
					{
						break;
					}
				}
				
				return level;
			}
			
			/// <summary>
			/// レベルに必要な経験値を計算
			/// </summary>
			ObscuredInt CalcLevelToExp(int level)
			{
				// The experience requirement depends on rarity, so cards of different rarities
				// level at different rates.
				return StageUtil.GetExpOfLevel( level , GetRarity() );
			}
			
			/// <summary>
			/// 好感度
			/// </summary>
			public ObscuredInt love
			{
				get {
					return _love;
				}
				set {
					// Love is stored first, so the level setter run below already sees the cap
					// reached and adds the bonus once.
					_love = value;
					if( value >= GetLoveMax() )
					{
						//レベルを再計算する
						level = CalcLevel( _exp );
						
						int maxLevel = GetBaseMaxLevel();
						
						// These lines assign rather than add, so the bonus is counted once and not
						// twice. Lowering love below the cap does not touch _param; the bonus is
						// removed only when level or exp is set next.
						_param[ 0 ] = CalcStatus( _masterCard.hpMin , _masterCard.hpMax , level , maxLevel )+ GetBonusHp();
						_param[ 1 ] = CalcStatus( _masterCard.vocalMin , _masterCard.vocalMax , level , maxLevel )+ GetBonusVocal();
						_param[ 2 ] = CalcStatus( _masterCard.danceMin , _masterCard.danceMax , level , maxLevel )+ GetBonusDance();
						_param[ 3 ] = CalcStatus( _masterCard.visualMin , _masterCard.visualMax , level , maxLevel )+ GetBonusVisual();
					}
				}
			}
			/// <summary>
			/// スキルレベル
			/// </summary>
			public ObscuredInt skillLevel
			{
				get {
					return _skillLevel;
				}
				set {
					_skillLevel = value;
				}
			}
			
			/// <summary>
			/// リーダーフラグ
			/// </summary>
			public ObscuredBool isLeader
			{
				get {
					return _isLeader;
				}
				set {
					_isLeader = value;
				}
			}
			/// <summary>
			/// ユニットフラグ
			/// </summary>
			public ObscuredBool isUnit
			{
				get {
					return _isUnit;
				}
				set {
					_isUnit = value;
				}
			}
			/// <summary>
			/// お気に入りフラグ
			/// </summary>
			public ObscuredBool isFavorite
			{
				get {
					return _isFavorite;
				}
				set {
					_isFavorite = value;
				}
			}
			/// <summary>
			/// 売却フラグ
			/// </summary>
			public ObscuredBool isProtect
			{
				get {
					return _isProtect;
				}
				set {
					_isProtect = value;
				}
			}
			/// <summary>
			/// カードを獲得した時間
			/// </summary>
			public ObscuredLong getTime
			{
				get {
					return _getTime;
				}
				set {
					_getTime = value;
				}
			}
			/// <summary>
			/// ２Dがライブに出る
			/// </summary>
			public ObscuredBool is2DLiveEnable
			{
				get {
					return _is2DLiveEnable;
				}
				set {
					_is2DLiveEnable = value;
				}
			}
			/// <summary>
			/// ３Dがライブに出る
			/// </summary>
			public ObscuredBool is3DLiveEnable
			{
				get {
					return _is3DLiveEnable;
				}
				set {
					_is3DLiveEnable = value;
				}
			}
			/// <summary>
			/// カード収納場所のインデックス　リストごとの区分けに利用する
			/// </summary>
			public ObscuredInt cardStorageIndex
			{
				get {
					return _cardStorageIndex;
				}
				set {
					this._cardStorageIndex = value;
				}
			}
			
			/// <summary>
			/// IDをセット
			/// </summary>
			public bool SetCardId( int cardId )
			{
				// Wipes exp, love, step, flags, potentials and parameters first, so calling this
				// on an existing card starts it over. If the id is not in the master data it
				// returns false and leaves any master rows from an earlier id in place.
				ResetParameter();
				
				MasterCardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
				MasterCardData.CardData cardData = masterCardData.GetData( cardId );
				
				if( cardData == null ){//指定のデータは存在しない
					return false;
				}
				
				_masterCard = cardData;
				
				//キャラデータ取得
				MasterCharaData masterCharaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData;
				// A charaId of 0 means the card has no character. Other ids use the dictionary
				// indexer and throw if the row is missing.
				if( cardData.charaId == 0 ){
					_masterChara = null;
				}else{
					_masterChara = masterCharaData.dictionary[ cardData.charaId ];
				}
				
				//カードレアデータ取得
				if( cardData.rarity == 0 ){
					_masterRarity = null;
				}else{
					MasterCardRarity masterCardRarity = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardRarity;
					_masterRarity = masterCardRarity.dictionary[ cardData.rarity ];
				}
				
				//レッスンレベルマスターデータ取得
				if( cardData.starLessonType == 0 ){
					_starLessonType = null;
				}else{
					MasterStarLessonType masterStarLessonType = SingletonMonoBehaviour<MasterDataManager>.instance.masterStarLessonType;
					_starLessonType = masterStarLessonType.dictionary[ cardData.starLessonType ];
				}
				
				//進化予定のカードの場合
				if( cardData.evolutionType > 0 ){
					MasterCardEvolveItem evolveItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardEvolveItem;
					MasterCardEvolveItem.CardEvolveItem itemData = evolveItem.dictionary[ cardData.evolutionType ];
					
					_masterEvolveItem = itemData;
					
					// Adding a key or overwriting it lets the same CardData be given another card
					// id without Add throwing on a duplicate key.
					if( !_evolveItemIdList.ContainsKey( (int)eEvolveItem.EvolveItem_1 ) ){
						_evolveItemIdList.Add( (int)eEvolveItem.EvolveItem_1 , itemData.evolveItem1 );
					}else{
						_evolveItemIdList[ (int)eEvolveItem.EvolveItem_1 ] = itemData.evolveItem1;
					}
					
					if( !_evolveItemIdList.ContainsKey( (int)eEvolveItem.EvolveItem_2 ) ){
						_evolveItemIdList.Add( (int)eEvolveItem.EvolveItem_2 , itemData.evolveItem2 );
					}else{
						_evolveItemIdList[ (int)eEvolveItem.EvolveItem_2 ] = itemData.evolveItem2;
					}
					
					if( !_evolveItemIdList.ContainsKey( (int)eEvolveItem.EvolveItem_3 ) ){
						_evolveItemIdList.Add( (int)eEvolveItem.EvolveItem_3 , itemData.evolveItem3 );
					}else{
						_evolveItemIdList[ (int)eEvolveItem.EvolveItem_3 ] = itemData.evolveItem3;
					}
					
					if( !_evolveItemNumList.ContainsKey( (int)eEvolveItem.EvolveItem_1 ) ){
						_evolveItemNumList.Add( (int)eEvolveItem.EvolveItem_1 , itemData.itemNum1 );
					}else{
						_evolveItemNumList[ (int)eEvolveItem.EvolveItem_1 ] = itemData.itemNum1;
					}
					
					if( !_evolveItemNumList.ContainsKey( (int)eEvolveItem.EvolveItem_2 ) ){
						_evolveItemNumList.Add( (int)eEvolveItem.EvolveItem_2 , itemData.itemNum2 );
					}else{
						_evolveItemNumList[ (int)eEvolveItem.EvolveItem_2 ] = itemData.itemNum2;
					}
					
					if( !_evolveItemNumList.ContainsKey( (int)eEvolveItem.EvolveItem_3 ) ){
						_evolveItemNumList.Add( (int)eEvolveItem.EvolveItem_3 , itemData.itemNum3 );
					}else{
						_evolveItemNumList[ (int)eEvolveItem.EvolveItem_3 ] = itemData.itemNum3;
					}
				}
				
				//ライブスキルがない場合は利用しない
				if( cardData.liveSkillId > 0 ){
					LiveSkillData liveData = new LiveSkillData();
					liveData.SetId( cardData.liveSkillId );
					liveData.SetLevel( 1 );
					
					_liveSkillData = liveData;
				}else{
					_liveSkillData = null;
				}
				
				//リーダースキルがあれ場合のみ
				if( cardData.leaderSkillId > 0 ){
					LeaderSkillData leaderData = new LeaderSkillData();
					leaderData.SetId( cardData.leaderSkillId );
					_leaderSkillData = leaderData;
					
					// A special leader skill exists only when the leader skill row names a special
					// id above 0. Otherwise it is cleared.
					if( leaderData.GetSpecialId() > 0){
						SpecialLeaderSkillData specialData = new SpecialLeaderSkillData();
						specialData.SetId( leaderData.GetSpecialId() );
						_specialLeaderSkillData = specialData;
					}else{
						_specialLeaderSkillData = null;
					}
				}else{
					_leaderSkillData = null;
					_specialLeaderSkillData = null;
				}
				
				return true;
			}
			
			/// <summary>
			/// ライブスキルレベルを再計算する
			/// </summary>
			public void SetLiveSkillLevel( int level )
			{
				// Does nothing for cards without a live skill. Otherwise it recomputes the skill's
				// probability and duration for the new level.
				if( _liveSkillData != null)
					_liveSkillData.SetLevel( level );
			}
			
			/// <summary>
			/// ライブスキルレベルをカード内のレベルを参照して取得
			/// </summary>
			public ObscuredInt GetLiveSkillLevel()
			{
				if( _liveSkillData != null){
					return _liveSkillData.level;
				}
				// Reports 1 when the card has no live skill.
				return 1;
			}
			
			/// <summary>
			/// 他共有データからコンバート
			/// </summary>
			public void SetData( CardData data )
			{
				//ここのデータはＩＤから取得するので、そこからセット
				SetCardId( data.GetCardId() );
				
				//ブロックをかける前にセットする変数は、ここに置いておく。
				_serialId = data.serialId;
				_exp = data.exp;
				_step = data.starLessonStep;
				// Reads the other card's private field directly, which bypasses its getter.
				_love = data._love;
				
				//レベルはリストから上がっているので、再セットする。
				if( data._liveSkillData != null ){
					SetLiveSkillLevel( data._liveSkillData.level );
				}
				
				_isLeader = data.isLeader;
				_isUnit = data.isUnit;
				_isFavorite = data.isFavorite;
				_isProtect = data.isProtect;
				_getTime = data.getTime;
				_cardStorageIndex = data.cardStorageIndex;
				
				//最後に上書き
				data._param.CopyTo( _param , 0 );
			}
			
			/// <summary>
			/// up取得
			/// </summary>
			public ObscuredInt GetMoneyUp( int rank = 0 ){
				
				int value = 0;
				int nowRank = 0;
				
				// A positive rank overrides the card's own rank. With rank 0, the card's step is
				// used, including the min rank offset; for example _step 2 with min rank 1 gives
				// rank 3.
				if( rank > 0){
					nowRank = rank;
				}else{
					nowRank = step;
				}
				
				value = MasterDataUtil.GetMoneyEffectValue( GetCardId() , nowRank );
				return value;
			}
			/// <summary>
			/// up取得
			/// </summary>
			public ObscuredInt GetDropUp( int rank = 0 ){
				
				int value = 0;
				int nowRank = 0;
				
				// Chooses the rank the same way as GetMoneyUp.
				if( rank > 0){
					nowRank = rank;
				}else{
					nowRank = step;
				}
				
				value = MasterDataUtil.GetDropEffectValue( GetCardId() , nowRank );
				return value;
			}
			
			/// <summary>
			/// プロパティリセット
			/// </summary>
			void ResetParameter()
			{
				_param[ 0 ] = 0;
				_param[ 2 ] = 0;
				_param[ 3 ] = 0;
				_param[ 1 ] = 0;
				
				// Restoring the marker makes the card use the shared character potentials again.
				_potential[ 0 ] = _myPotential;
				_potential[ 1 ] = _myPotential;
				_potential[ 2 ] = _myPotential;
				_potential[ 3 ] = _myPotential;
				
				_exp = 0;
				_step = 0;
				_love = 0;
				
				// Resets an existing live skill to level 1, which also recomputes its probability
				// and duration.
				SetLiveSkillLevel( 1 );
				
				_isLeader = false;
				_isUnit = false;
				_isFavorite = false;
				_isProtect = false;
				
				_getTime = 0L;
				_cardStorageIndex = 0;
			}
		};
		
		/// <summary>
		/// ライブスキルデータ
		/// </summary>
		public class LiveSkillData
		{
			/// <summary>
			/// スキルレベルの上限 (MemberDefine.SKILL_MAX_LEVEL)
			/// </summary>
			public enum eSkillMaxLevel
			{
				Normal = MemberDefine.SKILL_MAX_LEVEL,
			}

			MasterSkillData.SkillData _skillData;
			MasterAvailableTimeType.AvailableTimeType _availableTimeData;
			MasterProbabilityType.ProbabilityType _probabilityTypeData;
			
			ObscuredInt _level;
			ObscuredFloat _probability;
			ObscuredFloat _availableTime;
			
			
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public LiveSkillData(){
			}
			
			/// <summary>
			/// 固有ID
			/// </summary>
			public ObscuredInt GetId()
			{
				return _skillData != null ? (int)_skillData.id : 0;
			}
			
			/// <summary>
			/// スキル名
			/// </summary>
			public ObscuredString GetSkillName()
			{
				return _skillData != null ? (string)_skillData.skillName : string.Empty;
			}
			
			/// <summary>
			/// 説明文
			/// </summary>
			public ObscuredString GetExplain()
			{
				return _skillData != null ? (string)_skillData.explain : string.Empty;
			}
			
			/// <summary>
			/// スキルタイプ
			/// </summary>
			public GameDefine.eSkillType GetSkillType()
			{
				// The skill type is cast through byte. With no skill row the result is the enum's
				// zero value.
				return _skillData != null ? (GameDefine.eSkillType)(byte)_skillData.skillType : 0;
			}
			
			/// <summary>
			/// 発動タイプ取得
			/// : 発動タイミングを指定する
			/// </summary>
			public ObscuredInt GetSkillTriggerType()
			{
				return _skillData != null ? (int)_skillData.skillTriggerType : 0;
			}
			
			/// <summary>
			/// 発動タイプの値
			/// : スキルの発動条件を指定する
			/// </summary>
			public ObscuredInt GetSkillTriggerValue()
			{
				return _skillData != null ? (int)_skillData.skillTriggerValue : 0;
			}
			
			/// <summary>
			/// スキルレベル
			/// </summary>
			public ObscuredInt level
			{
				// Changed only by SetLevel.
				get{
					return _level;
				}
			}
			
			
			/// <summary>
			/// コンディション
			/// </summary>
			public ObscuredInt condition
			{
				get{
					return _skillData != null ? (int)_skillData.condition : 0;
				}
			}
			
			/// <summary>
			/// value
			/// </summary>
			public ObscuredInt value
			{
				get {
					return _skillData != null ? (int)_skillData.value : 0;
				}
			}
			
			/// <summary>
			/// value2
			/// </summary>
			public ObscuredInt value2
			{
				get {
					return _skillData != null ? (int)_skillData.value2 : 0;
				}
			}

			/// <summary>
			/// カットインタイプ
			/// </summary>
			public ObscuredInt GetCutinType()
			{
				return _skillData != null ? (int)_skillData.cutinType : 0;
			}
			
			/// <summary>
			/// 発動率
			/// </summary>
			public ObscuredFloat probability
			{
				// Computed by SetLevel from the probability type row. It is 0 until SetLevel runs
				// with a level of 1 or more.
				get {
					return _probability;
				}
			}
			
			
			/// <summary>
			/// 継続時間
			/// </summary>
			public ObscuredFloat availableTime
			{
				// Computed by SetLevel from the duration type row. It uses the same scale as
				// probability.
				get {
					return _availableTime;
				}
			}
			
			/// <summary>
			/// クールタイム
			/// </summary>
			public ObscuredInt coolTime
			{
				get {
					// Always 0; no master value is read.
					return 0;
				}
			}
			
			/// <summary>
			/// スキルアイコン
			/// </summary>
			public ObscuredInt GetIconId()
			{
				// Groups skill types onto icon numbers: score boosts and unknown types give 1, and
				// both recovery and all heal types give 5, while guard has its own 6.
				GameDefine.eSkillType skillType = (GameDefine.eSkillType)(byte)GetSkillType();
				
				switch(skillType)
				{
					case GameDefine.eSkillType.Perfect_Score :
					case GameDefine.eSkillType.Great_Score :
					case GameDefine.eSkillType.Nice_Score :
					{return 1;}
					
					case GameDefine.eSkillType.Combo_Score :
					{return 2;}
					
					case GameDefine.eSkillType.Great_To_Perfect :
					case GameDefine.eSkillType.Nice_To_Perfect :
					case GameDefine.eSkillType.Bad_To_Perfect :
					case GameDefine.eSkillType.Miss_To_Perfect :
					{return 3;}
					
					case GameDefine.eSkillType.Combo_Support_Nice : 
					case GameDefine.eSkillType.Combo_Support_Bad : 
					case GameDefine.eSkillType.Combo_Support_Miss : 
					{return 4;}
					
					case GameDefine.eSkillType.Life_Guard :
					{return 6;}
					
					case GameDefine.eSkillType.Life_Recovery :
					{return 5;}
					
					case GameDefine.eSkillType.Sacrifice :
					{return 7;}
					
					case GameDefine.eSkillType.Perfect_Ellegant :
					{return 8;}
					
					case GameDefine.eSkillType.Miming :
					{return 9;}
					
					case GameDefine.eSkillType.Perfect_Heal :
					case GameDefine.eSkillType.Great_Heal :
					case GameDefine.eSkillType.Nice_Heal :
					{return 5;}
					
					case GameDefine.eSkillType.Skill_Boost :
					{return 10;}
					
					case GameDefine.eSkillType.Deep_Cute :
					{return 11;}
					
					case GameDefine.eSkillType.Deep_Cool :
					{return 12;}
					
					case GameDefine.eSkillType.Deep_Passion :
					{return 13;}
					
					case GameDefine.eSkillType.All_Round :
					{return 14;}
					default : return 1;
				}
			}
			
			/// <summary>
			/// IDをセット
			/// </summary>
			public void SetId( int skillId )
			{
				// All three lookups use dictionary indexers and throw when an id is missing. The
				// level-derived values are not recomputed here, so SetLevel must follow.
				MasterSkillData masterSkillData = SingletonMonoBehaviour<MasterDataManager>.instance.masterSkillData;
				_skillData = masterSkillData.dictionary[ skillId ];
				
				MasterAvailableTimeType masterAvailableTimeType = SingletonMonoBehaviour<MasterDataManager>.instance.masterAvailableTimeType;
				_availableTimeData = masterAvailableTimeType.dictionary[ _skillData.availableTimeType ];
				
				MasterProbabilityType masterProbabilityType = SingletonMonoBehaviour<MasterDataManager>.instance.masterProbabilityType;
				_probabilityTypeData = masterProbabilityType.dictionary[ _skillData.probabilityType ];
				
			}
			
			/// <summary>
			/// レベルをセット
			/// </summary>
			public void SetLevel( int skillLevel )
			{
				_level = skillLevel;
				
				// Probability and duration are recomputed together whenever the level changes.
				_probability = calculateCurrentValue( (int)_probabilityTypeData.probabilityMin , (int)_probabilityTypeData.probabilityMax );
				_availableTime = calculateCurrentValue( (int)_availableTimeData.availableTimeMin , (int)_availableTimeData.availableTimeMax );
			}
			
			
			/// <summary>
			/// Splits the master range into ninths using integer division, then scales by 1/100.
			/// For example, min 3000, max 4500 and level 10 give 3000 + 166 * 9 = 4494, which
			/// returns 44.94; level 1 gives 30. A level of 0 or less returns 0.
			/// </summary>
			ObscuredFloat calculateCurrentValue(int minValue, int maxValue)
			{
				if(_level <= 0){
					return 0f;
				}
				
				int value = minValue + ((maxValue - minValue)/9) * (_level-1);
				return value/100f;
			}
		};
		
		/// <summary>
		/// リーダースキルデータ
		/// </summary>
		public class LeaderSkillData
		{
			MasterLeaderSkillData.LeaderSkillData _leaderSkillData;
			
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public LeaderSkillData()
			{
				
			}
			
			/// <summary>
			/// 固有ID
			/// </summary>
			public ObscuredInt GetId()
			{
				return _leaderSkillData != null ? (int)_leaderSkillData.id : 0;
			}

			/// <summary>
			/// スキル名
			/// </summary>
			public ObscuredString GetName()
			{
				return _leaderSkillData != null ? (string)_leaderSkillData.name : string.Empty;
			}
			
			/// <summary>
			/// 説明文
			/// </summary>
			public ObscuredString GetExplain()
			{
				return _leaderSkillData != null ? (string)_leaderSkillData.explain : string.Empty;
			}
			
			/// <summary>
			/// スキルタイプ
			/// </summary>
			public ObscuredInt GetSkillType()
			{
				return _leaderSkillData != null ? (int)_leaderSkillData.type : 0;
			}
			
			/// <summary>
			/// 発動可能キュート数
			/// </summary>
			public ObscuredInt GetNeedCute()
			{
				return _leaderSkillData != null ? (int)_leaderSkillData.needCute : 0;
			}
			
			/// <summary>
			/// 発動可能クール数
			/// </summary>
			public ObscuredInt GetNeedCool()
			{
				return _leaderSkillData != null ? (int)_leaderSkillData.needCool : 0;
			}
			
			/// <summary>
			/// 発動可能パッション数
			/// </summary>
			public ObscuredInt GetNeedPassion()
			{
				return _leaderSkillData != null ? (int)_leaderSkillData.needPassion : 0;
			}
			
			/// <summary>
			/// 効果対象属性
			/// </summary>
			public ObscuredByte GetTargetAttribute()
			{
				return _leaderSkillData != null ? (byte)_leaderSkillData.targetAttribute : (byte)0;
			}
			
			/// <summary>
			/// 効果対象パラメータ
			/// </summary>
			public ObscuredInt GetTargetParam()
			{
				return _leaderSkillData != null ? (int)_leaderSkillData.targetParam : 0;
			}
			
			/// <summary>
			/// UP値
			/// </summary>
			public ObscuredInt GetUpValue()
			{
				return _leaderSkillData != null ? (int)_leaderSkillData.upValue : 0;
			}
			
			/// <summary>
			/// スペシャルスキルid
			/// </summary>
			public ObscuredInt GetSpecialId()
			{
				return _leaderSkillData != null ? (int)_leaderSkillData.specialId : 0;
			}
			
			/// <summary>
			/// IDをセット
			/// </summary>
			public void SetId( int leaderSkillId )
			{
				MasterLeaderSkillData masterLeaderSkillData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLeaderSkillData;
				// Uses the dictionary indexer, so an unknown leader skill id throws.
				_leaderSkillData = masterLeaderSkillData.dictionary[ leaderSkillId ];
			}
			
		};
		
		/// <summary>
		/// スペシャルリーダースキルデータ
		/// </summary>
		public class SpecialLeaderSkillData
		{
			MasterSpecialSkillData.SpecialSkillData _specialLeaderSkillData;
			
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public SpecialLeaderSkillData()
			{
			}
			
			/// <summary>
			/// 固有ID
			/// </summary>
			public ObscuredInt GetId()
			{
				return _specialLeaderSkillData != null ? (int)_specialLeaderSkillData.specialId : 0;
			}

			/// <summary>
			/// スキル名
			/// </summary>
			public ObscuredString GetName()
			{
				return _specialLeaderSkillData != null ? (string)_specialLeaderSkillData.name : string.Empty;
			}
			
			/// <summary>
			/// 説明文
			/// </summary>
			public ObscuredString GetExplain()
			{
				return _specialLeaderSkillData != null ? (string)_specialLeaderSkillData.explain : string.Empty;
			}
			
			/// <summary>
			/// スキルタイプ
			/// </summary>
			public ObscuredInt GetSkillType()
			{
				return _specialLeaderSkillData != null ? (int)_specialLeaderSkillData.type : 0;
			}
			
			/// <summary>
			/// 発動可能キュート数
			/// </summary>
			public ObscuredInt GetNeedCute()
			{
				return _specialLeaderSkillData != null ? (int)_specialLeaderSkillData.needCute : 0;
			}
			
			/// <summary>
			/// 発動可能クール数
			/// </summary>
			public ObscuredInt GetNeedCool()
			{
				return _specialLeaderSkillData != null ? (int)_specialLeaderSkillData.needCool : 0;
			}
			
			/// <summary>
			/// 発動可能パッション数
			/// </summary>
			public ObscuredInt GetNeedPassion()
			{
				return _specialLeaderSkillData != null ? (int)_specialLeaderSkillData.needPassion : 0;
			}
			
			/// <summary>
			/// 効果対象属性
			/// </summary>
			public ObscuredByte GetTargetAttribute()
			{
				return _specialLeaderSkillData != null ? (byte)_specialLeaderSkillData.targetAttribute : (byte)0;
			}
			
			/// <summary>
			/// 効果対象パラメータ
			/// </summary>
			public ObscuredInt GetTargetParam()
			{
				return _specialLeaderSkillData != null ? (int)_specialLeaderSkillData.targetParam : 0;
			}
			
			/// <summary>
			/// UP値
			/// </summary>
			public ObscuredInt GetUpValue()
			{
				return _specialLeaderSkillData != null ? (int)_specialLeaderSkillData.upValue : 0;
			}
			
			/// <summary>
			/// IDをセット
			/// </summary>
			public void SetId( int leaderSkillId )
			{
				MasterSpecialSkillData masterDataSpecialSkill = SingletonMonoBehaviour<MasterDataManager>.instance.masterSpecialSkillData;
				// Looked up with Get rather than an indexer. A null result leaves the wrapper
				// empty instead of throwing.
				MasterSpecialSkillData.SpecialSkillData specialData = masterDataSpecialSkill.Get( leaderSkillId );
				
				if( specialData != null){
					_specialLeaderSkillData = specialData;
				}else{
					_specialLeaderSkillData = null;
				}
			}
		};
		
		/// <summary>
		/// Owned cards keyed by serial id. Several entries may share the same master card id.
		/// </summary>
		Dictionary<int, CardData> _dictionary = new Dictionary<int, CardData>();
		
		public WorkCardData(){
		}
		
		/// <summary>
		/// One shared card with no master row, whose getters return 0 or an empty string. Because
		/// it is static, any change made through it is seen by every caller.
		/// </summary>
		static CardData _dummyCardData = new CardData();
		public static CardData dummyCardData 
		{
			get {
				return _dummyCardData;
			}
		}
		
		/// <summary>
		/// カードデータ追加
		/// </summary>
		public CardData AddCardData( int serial )
		{
			// A serial already present returns the existing card unchanged. A new card carries
			// only its serial id until SetCardId is called on it.
			if( _dictionary.ContainsKey( serial ) ){
				return _dictionary[ serial ];
			}
			
			CardData cardData = new CardData();
			cardData.serialId = serial;
			_dictionary.Add( serial , cardData );
			
			return cardData;
		}
		
		/// <summary>
		/// カードを持っているかどうか
		/// </summary>
		public ObscuredBool IsHavingCard( int cardId ){
			// Scans every owned card by master card id, so owning any number of copies gives true.
			foreach( KeyValuePair<int , CardData > keyValuePair in _dictionary ){
				if( (int)keyValuePair.Value.GetCardId() == cardId ){
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// カードの削除
		/// </summary>
		public ObscuredBool DeleteCardData( int serial )
		{
			// Returns false when the serial is not present.
			if( _dictionary.ContainsKey( serial ) ){
				_dictionary.Remove( serial );
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// 指定のサーバーにカードが存在するか確認
		/// </summary>
		public bool ContainsSerialId(int serialId)
		{
			return _dictionary.ContainsKey( serialId );
		}
		
		/// <summary>
		/// シリアルIDでデータを返す
		/// </summary>
		public CardData GetCardDataWithSerial( int serialId )
		{
			// Returns null rather than throwing when the serial is unknown.
			if( _dictionary.ContainsKey( serialId ) ){
				return _dictionary[ serialId ];
			}else{
				return null;
			}
		}
		
		/// <summary>
		/// メンバーカードの数だけ返す　※現在ストーリーコンポーネントのみ利用
		/// </summary>
		public int GetMemberCount(){
			
			int count = 0;
			
			foreach( KeyValuePair<int , CardData > keyValuePair in _dictionary )
			{
				// Counts only cards whose storage index is 0.
				if( keyValuePair.Value.cardStorageIndex == 0)
					count++;
			}
			
			return count;
		}
		
		/// <summary>
		/// インデックスが０のリストを返す
		/// </summary>
		public List<CardData> GetMemberList(){
			
			List< CardData > list = new List<CardData>();
			
			foreach( KeyValuePair<int , CardData > keyValuePair in _dictionary )
			{
				if( keyValuePair.Value.cardStorageIndex == 0)
					list.Add( keyValuePair.Value);
			}
			
			return list;
		}
		
		
		/// <summary>
		/// インデックスが０のリストを返す
		/// </summary>
		public List<KeyValuePair<int , CardData >> GetMemberKeyValuePairList(){
			
			// Returns the pairs themselves so callers also get the serial id key of each card.
			List< KeyValuePair<int , CardData > > list = new List<KeyValuePair<int , CardData >>();
			
			foreach( KeyValuePair<int , CardData > keyValuePair in _dictionary )
			{
				if( keyValuePair.Value.cardStorageIndex == 0){
					list.Add( keyValuePair );
				}
			}
			
			return list;
		}
		
		/// <summary>
		/// インデックスがあるリストを返す
		/// </summary>
		public List<KeyValuePair<int , CardData >> GetAllMemberKeyValuePairList(){
			
			List< KeyValuePair<int , CardData > > list = new List<KeyValuePair<int , CardData >>();
			
			// Includes every card whatever its storage index, in the dictionary's enumeration
			// order.
			foreach( KeyValuePair<int , CardData > keyValuePair in _dictionary )
			{
				list.Add( keyValuePair );
			}
			
			return list;
		}

		/// <summary>
		/// CardData.GetParam の添字 (0 life, 1 vocal, 2 dance, 3 visual)
		/// </summary>
		public enum PARAM_TYPE
		{
			Hp = 0,
			Vocal = 1,
			Dance = 2,
			Visual = 3,
		}

		/// <summary>
		/// CardData.GetParam の添字
		/// </summary>
		public static class eCardParam
		{
			public const int HP = 0;
			public const int VOCAL = 1;
			public const int DANCE = 2;
			public const int VISUAL = 3;
		}

		/// <summary>
		/// CardData.GetParam の添字
		/// </summary>
		public static class eParameter
		{
			public const int VOCAL = 1;
			public const int DANCE = 2;
			public const int VISUAL = 3;
		}

		/// <summary>
		/// 無効なデータ
		/// </summary>
		public enum InvalidData
		{
			ID = 0,	// GameDefine.CARD_NONE_ID
		}
	}

}
