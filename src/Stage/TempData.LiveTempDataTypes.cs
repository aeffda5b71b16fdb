/*
 * Declares the value types LiveTempData uses to describe a live: each party member's state, the
 * units chosen for a tour live, and ranking and supporter rows. It also declares enums for play
 * mode, encore kind, medley and tour steps, and party user status. Several static classes and
 * smaller enums repeat values of those enums as plain ints, so they can be compared with
 * ObscuredInt fields such as userStatus without a cast. Every struct here is a value type: copying
 * one copies its fields, but its List fields still refer to the same lists. Changes made to a copy
 * read from a List do not reach the stored element.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    // 各View間で情報を引き継ぎたい時に格納しておくStageのシーン越しに有効なTempData
    public partial class TempData : SingletonMonoBehaviour<TempData>
    {
        /// <summary>
        /// ライブ関連のTempData
        /// </summary>
        public partial class LiveTempData
        {
            /// <summary>
            /// パーティユーザー情報.
            /// </summary>
            public partial struct PartyUserInfo
            {
                /// <summary>
                /// Every field is assigned here. Those not passed in get defaults: _userRank starts
                /// at 1 rather than 0, the counters, room effects and IDs start at 0, the flags
                /// start at false, and cardData gets a new empty WorkCardData.CardData.
                /// </summary>
                public PartyUserInfo(int position, string userName, int userLevel, int cardSerialId, int score)
                {
                    _position = position;
                    _userName = userName;
                    _userLevel = userLevel;
                    _userRank = 1;
                    _cardSerialId = cardSerialId;
                    _score = score;
                    _combo = 0;
                    _maxCombo = 0;
                    cardData = new WorkCardData.CardData();
                    _isFriend = false;
                    _isHost = false;
                    _userStatus = 0;
                    _eventPoint = 0;
                    _addEventPoint = 0;
                    _roomEffectVocal = 0;
                    _roomEffectDance = 0;
                    _roomEffectVisual = 0;
                    _contributionRatio = 0;
                    _emblemId = 0;
                    _costumeId = 0;
                }

                /// <summary>
                /// Setting one of these on a value read from a List indexer changes only that copy,
                /// because this is a struct.
                /// </summary>
                public ObscuredInt position { get { return _position; } set { _position = value; } }
                public ObscuredString userName { get { return _userName; } set { _userName = value; } }
                public ObscuredInt userLevel { get { return _userLevel; } set { _userLevel = value; } }
                public ObscuredInt userRank { get { return _userRank; } set { _userRank = value; } }
                public ObscuredInt cardSerialId { get { return _cardSerialId; } set { _cardSerialId = value; } }
                public ObscuredInt score { get { return _score; } set { _score = value; } }
                public ObscuredInt combo { get { return _combo; } set { _combo = value; } }
                public ObscuredInt maxCombo { get { return _maxCombo; } set { _maxCombo = value; } }
                public ObscuredInt eventPoint { get { return _eventPoint; } set { _eventPoint = value; } }
                public ObscuredInt addEventPoint { get { return _addEventPoint; } set { _addEventPoint = value; } }
                public ObscuredInt contributionRatio { get { return _contributionRatio; } set { _contributionRatio = value; } }
                public ObscuredInt emblemId { get { return _emblemId; } set { _emblemId = value; } }
                public ObscuredInt costumeId { get { return _costumeId; } set { _costumeId = value; } }
                public ObscuredBool isFriend { get { return _isFriend; } set { _isFriend = value; } }
                public ObscuredInt userStatus { get { return _userStatus; } set { _userStatus = value; } }
                public ObscuredBool isHost { get { return _isHost; } set { _isHost = value; } }
                public ObscuredInt roomEffectVocal { get { return _roomEffectVocal; } set { _roomEffectVocal = value; } }
                public ObscuredInt roomEffectDance { get { return _roomEffectDance; } set { _roomEffectDance = value; } }
                public ObscuredInt roomEffectVisual { get { return _roomEffectVisual; } set { _roomEffectVisual = value; } }

                /// <summary>
                /// Always stores the points gained, but replaces the running total only when
                /// setEventPoint is 0 or more, so the default of -1 keeps it. For example, with a
                /// total of 500, SetEventPoint(30) leaves _eventPoint at 500 and sets
                /// _addEventPoint to 30, while SetEventPoint(30, 530) sets both.
                /// </summary>
                public void SetEventPoint(int setAddEventPoint, int setEventPoint = -1)
                {
                    _addEventPoint = setAddEventPoint;
                    if (setEventPoint >= 0)
                    {
                        _eventPoint = setEventPoint;
                    }
                }

                /// <summary>
                /// 参加者の状態 (ePartyUserStep)
                /// </summary>
                public static class eUserStatus
                {
                    /// <summary>
                    /// As const ints these compare with userStatus through its implicit conversion,
                    /// with no enum cast.
                    /// </summary>
                    public const int WAIT_PREPARED = 0;	// ePartyUserStep.None
                    public const int PREPARED = 1;	// ePartyUserStep.LivePrepared
                }
            }

            /// <summary>
            /// ツアーライブ情報.
            /// </summary>
            public struct TourLiveInfo
            {
                /// <summary>
                /// A default TourLiveInfo has null lists, so CreateLists must run before any index
                /// is read.
                /// </summary>
                public ObscuredInt order;
                public ObscuredInt liveId;
                public ObscuredInt liveDetailId;
                public ObscuredInt settingUnit;
                public List<ObscuredInt> liveSerialIdList; // 安全なListを作成し利用してください
                public List<ObscuredInt> liveDressIdList; // 安全なListを作成し利用してください
                public List<ObscuredInt> supporterSerialIdList; // 安全なListを作成し利用してください

                /// <summary>
                /// Clears each list that already exists and creates any that is null. It then fills
                /// the two per-slot lists with five zeros and the supporter list with ten, so the
                /// valid indices are 0–4 and 0–9 and a higher index throws
                /// ArgumentOutOfRangeException. Call it on the stored variable: on a copy, any
                /// newly created lists stay with the copy, while cleared existing lists are the
                /// same objects the original holds.
                /// </summary>
                public void CreateLists()
                {
                    if (liveSerialIdList == null) liveSerialIdList = new List<ObscuredInt>();
                    else liveSerialIdList.Clear();

                    if (liveDressIdList == null) liveDressIdList = new List<ObscuredInt>();
                    else liveDressIdList.Clear();

                    if (supporterSerialIdList == null) supporterSerialIdList = new List<ObscuredInt>();
                    else supporterSerialIdList.Clear();

                    for (int i = 0; i < 5; ++i)
                    {
                        liveSerialIdList.Add(0);
                        liveDressIdList.Add(0);
                    }

                    for (int i = 0; i < 10; ++i)
                    {
                        supporterSerialIdList.Add(0);
                    }
                }
            }

            /// <summary>
            /// ランキング情報.
            /// </summary>
            public struct RankingInfo
            {
                public ObscuredInt userId;
                public ObscuredString userName;
                public ObscuredInt userRank;	// 製作者段位(Id)
                public ObscuredInt ranking;			// 順位
                public ObscuredInt score;			// スコア
                public WorkCardData.CardData cardData;
                public ObscuredInt emblemId;
                public ObscuredInt emblemRank;
            };

            /// <summary>
            /// サポータ情報.
            /// </summary>
            public struct SupporterInfo
            {
                public ObscuredInt supporterId;	    // サポータID.
                public ObscuredString supporterName;
                public ObscuredInt supporterRank;		// サポータランク
                public ObscuredInt supporterLevel;	// サポータレベル
                public ObscuredBool friendFlag;		// フレンドフラグ
                public ObscuredInt addFriendPoint;	// 加算フレンドポイント
                public ObscuredInt serialId;	    // シリアルID
                public WorkCardData.CardData cardData; //カード情報
                /// <summary>
                /// A separate sort key, so supporter order does not have to follow supporterId or
                /// serialId.
                /// </summary>
                public ObscuredInt sortIndex;   //ソート用
                public ObscuredInt emblemId;    // 称号
                public ObscuredInt emblemRank;      // 称号レア度
            };

            /// <summary>
            /// The values 0, 1 and 2 are repeated by eMedleyEncoreType, so an int cast from either
            /// enum means the same encore kind.
            /// </summary>
            public enum eEncoreType
            {
                None = 0,   // 非アンコール
                Encore,     // 通常アンコール
                SpEncore    // スペシャルアンコール
            };

            /// <summary>
            /// ライブ再生モード
            /// </summary>
            public enum eLivePlayMode
            {
                /// <summary>
                /// The values are implicit, from normal 0 through Daikoku 10, with tour at 8.
                /// Inserting a member shifts every later value, which matters wherever a mode is
                /// stored or compared as an int.
                /// </summary>
                normal,
                commu,
                tutorial_type_1,
                tutorial_type_2,
                musicvideo, //通常ではありえないライブ設定
                medley,
                multi_party,
                commu_musicvideo,
                tour,
                debugLive,
                Daikoku,
            }

            /// <summary>
            /// パーティアンコールのユーザ確認状態.
            /// </summary>
            public enum ePartyUserStep
            {
                /// <summary>
                /// The steps rise in order from 0 to 3. eUserStatus copies 0 and 1, and
                /// eNetworkUserStatus copies 2 and 3.
                /// </summary>
                None = 0,
                LivePrepared = 1,
                LiveFinish,
                ScoreConfirmFinish,
            }

            /// <summary>
            /// 非アップデート状態.
            /// </summary>
            public enum eNonUpdateState
            {
                /// <summary>
                /// None is 0, the value an unset field of this type holds.
                /// </summary>
                None = 0,
                Recieve = 1,// 受信
                NonUpdate = 2,// 更新なし
            }

            /// <summary>
            /// メドレーの状態
            /// </summary>
            public enum eMedleyStep
            {
                /// <summary>
                /// The steps count from 1 to 4. CharaStory, medley_4 and END are all aliases of
                /// EncoreLive (4), and medley_1 is an alias of FirstLive (1). END is therefore a
                /// valid step rather than one past the last, so a loop up to END needs &lt;=.
                /// </summary>
                None = 0,
                FirstLive,
                SecondLive,
                ThirdLive,
                EncoreLive,
                CharaStory = EncoreLive,    // the last step, as LiveController keeps the combo only before it
                medley_1 = FirstLive,
                medley_4 = EncoreLive,
                END = EncoreLive,
            }

            /// <summary>
            /// ツアーの状態
            /// </summary>
            public enum eTourStep
            {
                /// <summary>
                /// Uses the same numbers as the main eMedleyStep names: 0 for none and 1 to 4 for
                /// the lives, but with no aliases.
                /// </summary>
                None = 0,
                FirstLive,
                SecondLive,
                ThirdLive,
                EncoreLive,
            }

            /// <summary>
            /// メドレーの進行 (eMedleyStep)
            /// </summary>
            public static class eLiveMedleyStep
            {
                /// <summary>
                /// Single (0) and type_3rd (3) equal eMedleyStep.None and ThirdLive. As const ints
                /// they compare with a stored step without a cast.
                /// </summary>
                public const int Single = 0;	// eMedleyStep.None
                public const int type_3rd = 3;	// eMedleyStep.ThirdLive
            }

            /// <summary>
            /// 楽曲の歌唱
            /// </summary>
            public static class eLiveMusicVoiceType
            {
                /// <summary>
                /// solo (1) and another (2) are the same numbers as eSoundType.songSolo and
                /// songCode below.
                /// </summary>
                public const int solo = 1;	// LiveDefine.eSoundType.Solo
                public const int another = 2;	// LiveDefine.eSoundType.Another
            }

            /// <summary>
            /// ツアーの進行
            /// </summary>
            public static class eLiveTourStep
            {
                public const int First = 1;	// eTourStep.FirstLive
            }

            /// <summary>
            /// アンコール種別 (eEncoreType)
            /// </summary>
            public enum eMedleyEncoreType
            {
                None = 0,
                Normal = 1,	// eEncoreType.Encore
                Special = 2,	// eEncoreType.SpEncore
            }

            /// <summary>
            /// メドレーの進行
            /// </summary>
            public static class eMeldeyStep
            {
                public const int second_stage = 2;	// eMedleyStep.SecondLive
            }

            /// <summary>
            /// パーティーの人数
            /// </summary>
            public enum eMember
            {
                /// <summary>
                /// The enum has a single member, so the party size is read as (int)eMember.Num,
                /// which is 5.
                /// </summary>
                Num = 5,	// EventDefine.ePartyPositionType.Max
            }

            /// <summary>
            /// マルチライブの参加者の状態 (ePartyUserStep)
            /// </summary>
            public enum eNetworkUserStatus
            {
                /// <summary>
                /// Only the last two ePartyUserStep values are mirrored here, 2 and 3.
                /// </summary>
                Live_Over = 2,	// ePartyUserStep.LiveFinish
                Confirmed = 3,	// ePartyUserStep.ScoreConfirmFinish
            }

            /// <summary>
            /// 再生する音源
            /// </summary>
            public static class eSoundType
            {
                public const int songSolo = 1;	// LiveDefine.eSoundType.Solo
                public const int songCode = 2;	// LiveDefine.eSoundType.Another
                public const int Live2d = 3;	// values not shown by the code
                public const int Video = 4;
                public const int MV = 5;
            }
        }
    }
}
