/*
 * Holds the outcome of one live so that later result views in the Stage scene can read it: score
 * and combo, drops, PRP, changes to level, gold, fans and friend points, bonus coefficients, event
 * and tour progress, and story or content unlocks. Most values are ObscuredInt, ObscuredFloat or
 * ObscuredBool from the CodeStage.AntiCheat library, which keep values encoded in memory and
 * convert implicitly to and from int, float and bool. Clear puts every field back to its starting
 * state for the next live. The nested structs are value types, so they are reset in place by
 * calling their own Reset or Clear on the stored field. Small constant classes at the end repeat
 * enum values as plain ints.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

namespace Stage
{
    /// <summary>
	/// 各View間で情報を引き継ぎたい時に格納しておくStageのシーン越しに有効なTempData
	/// </summary>
	public partial class TempData : SingletonMonoBehaviour<TempData>
    {
        /// <summary>
        /// リザルト表示用
        /// </summary>
        public class LiveResultTempData
        {
            /// <summary>
            /// ボーナス情報
            /// </summary>
            public struct BonusData
            {
                ObscuredFloat _starRank; // 桁抜け防止のため変更させない
                ObscuredFloat _room; // 桁抜け防止のため変更させない
                ObscuredFloat _daily; // 桁抜け防止のため変更させない

                /// <summary>
                /// The properties pass straight through to the private fields. Because BonusData is
                /// a struct, setting one on a copy changes only that copy, so write through
                /// _moneyBonus or _fanBonus directly.
                /// </summary>
                public ObscuredFloat starRank { get { return _starRank; } set { _starRank = value; } }
                public ObscuredFloat room { get { return _room; } set { _room = value; } }
                public ObscuredFloat daily { get { return _daily; } set { _daily = value; } }

                /// <summary>
                /// Sets all three coefficients to 0f in place. It only affects the stored value
                /// when called on the field itself, as LiveResultTempData.Clear does.
                /// </summary>
                public void Reset()
                {
                    _starRank = 0f;
                    _room = 0f;
                    _daily = 0f;
                }
            };

            /// <summary>
            /// ユーザー更新情報.
            /// </summary>
            public struct UserUpdateInfoData
            {
                /// <summary>
                /// Fields come in before/after and add/total pairs. For example, a level-up reads
                /// as beforeLevel 12 with afterLevel 13, and a gain of 150 exp reads as addExp 150
                /// with exp holding the new total.
                /// </summary>
                public ObscuredInt beforeLevel;		//更新前レベル
                public ObscuredInt afterLevel;		//更新後レベル
                public ObscuredInt beforestamina;	//更新前スタミナ
                public ObscuredInt afterstamina;	//更新後スタミナ
                public ObscuredInt addExp;			//加算経験値
                public ObscuredInt exp;				//合計経験値
                public ObscuredInt addGold;			//加算ゴールド
                public ObscuredInt gold;			//合計ゴールド
                public ObscuredInt addFan;			//加算ファン
                public ObscuredInt fan;				//合計ファン数
                public ObscuredInt addFriendPt;		//加算フレンドポイント
                public ObscuredInt friendPt;		//フレンドポイント
                public ObscuredInt beforeProducerRank;	//更新前プロデューサーランク
                public ObscuredInt afterProducerRank;	//更新後プロデューサーランク

                // 初期化を行います
                public void Clear()
                {
                    // Zeroes the twelve counters, then seeds both producer-rank fields from the
                    // current user's producerRank, so before equals after until afterProducerRank
                    // is changed. For example, a current rank of 5 gives 5 and 5, which means no
                    // rank-up.
                    beforeLevel = 0;
                    afterLevel = 0;
                    addExp = 0;
                    exp = 0;
                    addGold = 0;
                    gold = 0;
                    addFan = 0;
                    fan = 0;
                    addFriendPt = 0;
                    beforestamina = 0;
                    afterstamina = 0;
                    friendPt = 0;
                    // With no user data held there is no rank to copy, so both ranks fall back to
                    // 0.
                    if (WorkDataManager.instance.userData != null)
                    {
                        beforeProducerRank = WorkDataManager.instance.userData.userData.producerRank;
                        afterProducerRank = WorkDataManager.instance.userData.userData.producerRank;
                    }
                    else
                    {
                        beforeProducerRank = 0;
                        afterProducerRank = 0;
                    }
                }
            }

            /// <summary>
            /// イベントデータ
            /// </summary>
            public struct EventData
            {
                public ObscuredInt eventPoint;
                public ObscuredInt addEventPoint;
                public ObscuredInt eventItemNum;
                public ObscuredInt addEventItemNum;
                public ObscuredInt eventDiscardedItem;
                public ObscuredInt addEventPointIsLive;
                public ObscuredInt addEventPointIsEncore;
                public ObscuredInt specialPointNum;
                public ObscuredInt totalSpecialPointNum;
                public ObscuredInt addSpecialPointNum;
                public ObscuredBool isFirstClear;

                /// <summary>
                /// Mutates the struct in place, so it only takes effect when called on the stored
                /// _eventData field.
                /// </summary>
                public void Reset()
                {
                    eventPoint = 0;
                    addEventPoint = 0;
                    eventItemNum = 0;
                    addEventItemNum = 0;
                    eventDiscardedItem = 0;
                    addEventPointIsLive = 0;
                    addEventPointIsEncore = 0;
                    specialPointNum = 0;
                    totalSpecialPointNum = 0;
                    addSpecialPointNum = 0;
                    isFirstClear = false;
                }
            }

            /// <summary>
            /// Holds one condition of a tour live as a type code and a target value, plus whether
            /// it was met. Entries live in _tourAchievementList, which Clear empties.
            /// </summary>
            public struct TourLiveAchievementData
            {
                public ObscuredInt conditionType;
                public ObscuredInt conditionValue;
                public ObscuredBool isClear;

                public void Reset()
                {
                    conditionType = 0;
                    conditionValue = 0;
                    isClear = false;
                }
            }

            /// <summary>
            /// 達成報酬一覧
            /// </summary>
            public struct AchievementRewardData
            {
                /// <summary>
                /// There is no reset method; entries are discarded as a whole when Clear empties
                /// _achievementRewardList.
                /// </summary>
                public ObscuredInt achievementType;     //達成条件種別
                public ObscuredInt achievementRank;     //達成条件ランク
            }

            /// <summary>
            /// ドロップタイプ
            /// </summary>
            public enum eDropType
            {
                Normal,	// 通常
                PartyAll,		//パーティ共通
                PartyPersonal,	//パーティ個別
                /// <summary>
                /// Center and Side are aliases equal to PartyAll (1) and PartyPersonal (2). Because
                /// they share values, a switch cannot list an alias and its target as separate
                /// cases.
                /// </summary>
                Center = PartyAll,
                Side = PartyPersonal,
            }

            /// <summary>
            /// これらの役者系のレアリティタイプを
            /// ＷorkTransactionResult内と共通内容にすること
            /// マジックナンバー(6以上)は演出表示と衣装ドロップのレアリティなので注意すること
            /// </summary>
            public enum eRareType
            {
                // 役者系のレアタイプ
                None = -1,		// 個別化けやミッション未達で演出表示用に特別にスキップする時
                /// <summary>
                /// The values run Normal 0, Rare 1, SRare 2 and SSRare 3, then PinyaNormal 6,
                /// PinyaRare 7, PinyaSRare 8 and MainRare 10. That leaves 4, 5 and 9 unnamed, so an
                /// int read from DropData.rareType may not map to a named member.
                /// </summary>
                Normal = 0,		// 通常
                Rare,			// レア
                SRare,			// スーパーレア
                SSRare,			// 特別レア

                // 6以上はマジックナンバーのため使用禁止
                PinyaNormal = 6,    // ピニャ通常(未使用)
                PinyaRare,          // ピニャレア(未使用)
                PinyaSRare,         // ピニャスーパーレア(未使用)
                MainRare = 10,      // メインキャラ確定ガチャ
            }

            /// <summary>
            /// ドロップ情報構造体
            /// </summary>
            public struct DropData
            {
                /// <summary>
                /// Elements of _dropList cannot be edited in place through the list indexer because
                /// this is a struct. Read the element, change the copy, then store it back.
                /// </summary>
                public ObscuredInt id;			// Id
                public ObscuredInt rewardType;	// 報酬タイプ
                public ObscuredInt num;			// 数量
                public ObscuredInt cardLevel;	// カードレベル
                public ObscuredInt cardExp;		// カード経験値
                public ObscuredInt cardStep;		// カードステップLB
                public ObscuredInt cardLove;		// 親愛度
                public ObscuredInt cardSkillLevel;	// スキルレベル
                public ObscuredBool isNew;			// 新規フラグ
                public ObscuredBool isRare;			// レアフラグ
                /// <summary>
                /// rareType and dropType hold eRareType and eDropType as ints, so compare them with
                /// casts, e.g. (int)eRareType.SRare is 2.
                /// </summary>
                public ObscuredInt rareType;		// レアタイプ
                public ObscuredInt dropType;    // ドロップタイプ(eDropType)
            }


            /// <summary>
            /// 好感度情報構造体
            /// </summary>
            public struct FanData
            {
                public ObscuredInt charaId;
                public ObscuredInt beforeFan;
                public ObscuredInt afterFan;
            }

            /// <summary>
            /// 個別通常報酬の好感度
            /// </summary>
            public struct LoveData
            {
                /// <summary>
                /// Keyed by a serial ID rather than the charaId that FanData and OpenStoryData use.
                /// </summary>
                public ObscuredInt serialId;	// シリアルID
                public ObscuredInt beforeLove;
                public ObscuredInt afterLove;
            }

            /// <summary>
            /// 好感度演出で本編開放ストーリー表示用
            /// </summary>
            public struct OpenStoryData
            {
                public ObscuredInt storyId;
                public ObscuredInt charaId;
                public ObscuredInt openFanNum;  // 開放に必要なファン数
            }

            /// <summary>
            /// 結果表示タイプ
            /// </summary>
            public enum eResultType
            {
                Normal = 0, // 通常リザルト
                /// <summary>
                /// The implicit values follow on: Atapon 1, Caravan 2, Medley 3, Party 4, TourBreak
                /// 5, TourEnd 6, MEDLEY_1WINDOW_ATAPON 7, MEDLEY_3WINDOW_ATAPON 8.
                /// </summary>
                Atapon,
                Caravan,    // キャラバン
                Medley,     // メドレー
                Party,      // パーティーライブ
                TourBreak,  // ツアー離脱
                TourEnd,    // ツアーエリア完了
                MEDLEY_1WINDOW_ATAPON,
                MEDLEY_3WINDOW_ATAPON,
                /// <summary>
                /// An alias of Party (4). It is declared last with an explicit value, so it shifts
                /// no other member.
                /// </summary>
                SKILL_UP = Party,
            };

            /// <summary>
            /// These are public fields with no wrapper. The lists are created once by their
            /// initializers and Clear only empties them, so any reference held to a list stays the
            /// same object from one live to the next.
            /// </summary>
            public ObscuredInt _maxScore;   // LiveSettingData.score + DressBonus.Score
            public ObscuredBool _isUpdateMaxScore;  // スコア更新していたらtrue
            public ObscuredInt _maxCombo;   // 最大コンボ数
            public ObscuredInt _clearNumber;    // 楽曲階級
            public List<DropData> _dropList = new List<DropData>();   // 個数分ファンを増加
            public List<ObscuredInt> _prpRewardList = new List<ObscuredInt>();    // アンコールの最終ボーナスで取得したPRP
            public List<MasterLiveDetail.NextDataInfo> _openList = new List<MasterLiveDetail.NextDataInfo>(); // 新規追加されたコンテンツ(step_up_flag_list)

            public ObscuredInt _preIdleNumber;  // 0は表示なし
            public ObscuredInt _beforeTotalLivePrp; // 加算前のPRP値
            public ObscuredInt _beforeLivePrp;  // 表示したPRP値(個別化けがあれば１回目は表示前のPRP値)
            public ObscuredInt _livePrp;        // 加算して表示するPRP値
            public ObscuredInt _addLove;        // 親愛度加算数
            public ObscuredBool _isDiscardMoney;    // お金破棄有り(大盛り)
            public ObscuredBool _isDiscardFriendPt; // フレンドポイント破棄有り(大盛り)
            public ObscuredBool _isDiscardItem; // アイテム破棄有り(大盛り)
            /// <summary>
            /// _isAnimeSkip and _isDisableResultMove are set both here and in Clear, so a new
            /// instance and a cleared one start alike.
            /// </summary>
            public ObscuredBool _isAnimeSkip = false;           // アニメスキップするか
            /// <summary>
            /// Stored as an int, so compare it with (int)eResultType values or the eLiveResultType
            /// constants; a medley result is 3.
            /// </summary>
            public ObscuredInt _resultType = (int)eResultType.Normal;         // 結果表示タイプ
            /// <summary>
            /// This field has no initializer, so until Clear runs its producer ranks are 0 rather
            /// than the current rank.
            /// </summary>
            public UserUpdateInfoData _userUpdateInfo;  // userUpdateInfoの退避用
            public BonusData _moneyBonus = new BonusData();       // お金に対してのボーナス係数
            public BonusData _fanBonus = new BonusData();        // ファンに対してのボーナス係数
            public List<ObscuredInt> _campaignList = new List<ObscuredInt>();    // キャンペーン一覧(※表示するアイテム名のメッセージIDを予約)
            public List<LoveData> _loveList = new List<LoveData>();    // 個別通常報酬の好感度上昇モデル情報
            public List<FanData> _fanList = new List<FanData>();     // ファン増加演出情報
            public List<OpenStoryData> _openStoryList = new List<OpenStoryData>();
            public List<AchievementRewardData> _achievementRewardList = new List<AchievementRewardData>();
            public EventData _eventData = new EventData();
            public List<ObscuredInt> _getAtaponPointStepRewardCsvId = new List<ObscuredInt>();      // 獲得アタポンポイント報酬CSVIDリストを参照する
            public List<ObscuredInt> _getEventSpecialPointRewardCsvId = new List<ObscuredInt>();    // 獲得イベントスペシャルポイント報酬CSVIDリストを参照する
            public List<ObscuredInt> _getAtaponPointStepStoryCsvId = new List<ObscuredInt>();       // 獲得アタポンポイントで達成したストーリーCSVIDリストを参照する
            public List<ObscuredInt> _getAddRoomStoryId = new List<ObscuredInt> ();                // 獲得したイベント限定ストーリー一覧を参照する
            public List<ObscuredInt> _scoreList = new List<ObscuredInt>();     // スコアの変動結果を保持する(KPI用)
            public ObscuredBool _isDisableResultMove = false;
            public List<TourLiveAchievementData> _tourAchievementList = new List<TourLiveAchievementData>();
            public List<int> _tourAreaOpenIdList = new List<int>();
            public List<int> _tourAreaDetailOpenIdList = new List<int>();

            /// <summary>
            /// The body is empty; all set-up comes from the field initializers.
            /// </summary>
            public LiveResultTempData()
            {

            }

            /// <summary>
            /// 退避データをリセットする。
            /// </summary>
            public void Clear()
            {
                // Resets each field to the value its initializer gives, except _userUpdateInfo,
                // whose Clear copies the current producer rank. Lists are emptied rather than
                // replaced. The struct fields are reset by calls on the fields themselves, which
                // changes them in place.
                _maxScore = 0;
                _maxCombo = 0;
                _clearNumber = 0;
                _isUpdateMaxScore = false;
                _dropList.Clear();
                _prpRewardList.Clear();
                _preIdleNumber = 0;
                _beforeTotalLivePrp = 0;
                _beforeLivePrp = 0;
                _livePrp = 0;
                _addLove = 0;
                _isDiscardMoney = false;
                _isDiscardFriendPt = false;
                _isDiscardItem = false;
                _isAnimeSkip = false;
                _resultType = (int)eResultType.Normal;
                _userUpdateInfo.Clear();
                _loveList.Clear();
                _fanList.Clear();
                _openList.Clear();
                _openStoryList.Clear();
                _achievementRewardList.Clear();
                _moneyBonus.Reset();
                _fanBonus.Reset();
                _campaignList.Clear();
                _eventData.Reset();
                _getAtaponPointStepRewardCsvId.Clear();
                _getEventSpecialPointRewardCsvId.Clear();
                _getAtaponPointStepStoryCsvId.Clear();
                _getAddRoomStoryId.Clear();
                _scoreList.Clear();
                _isDisableResultMove = false;
                _tourAchievementList.Clear();
                _tourAreaOpenIdList.Clear();
                _tourAreaDetailOpenIdList.Clear();
            }

            /// <summary>
            /// レア種別 (eRareType)
            /// </summary>
            public enum RARE_TYPE
            {
                /// <summary>
                /// Casting NONE to int gives -1, the same as eRareType.None, so the two compare
                /// equal as ints.
                /// </summary>
                NONE = (int)eRareType.None,
            }

            /// <summary>
            /// ドロップの報酬種別
            /// </summary>
            public static class eDrop
            {
                /// <summary>
                /// A plain int, so it can be compared with DropData.rewardType through its implicit
                /// conversion, with no enum cast.
                /// </summary>
                public const int IDOL = 6;	// GameDefine.eRewardType.Card
            }

            /// <summary>
            /// リザルト種別 (eResultType)
            /// </summary>
            public static class eLiveResultType
            {
                /// <summary>
                /// Medley is 3 and Party is 4; 4 is also the value of SKILL_UP.
                /// </summary>
                public const int Medley = (int)eResultType.Medley;
                public const int Party = (int)eResultType.Party;
                /// <summary>
                /// Tour maps to TourEnd (6), not TourBreak (5), so a check against Tour does not
                /// match TourBreak.
                /// </summary>
                public const int Tour = (int)eResultType.TourEnd;
            }

            /// <summary>
            /// ドロップタイプ (eDropType)
            /// </summary>
            public static class eType
            {
                /// <summary>
                /// Party is 1 and PartyMain is 2, which are also the values of the aliases Center
                /// and Side.
                /// </summary>
                public const int Party = (int)eDropType.PartyAll;
                public const int PartyMain = (int)eDropType.PartyPersonal;
            }
        }
    }
}
