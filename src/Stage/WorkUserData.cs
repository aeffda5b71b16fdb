/*
 * Holds the player's profile, currency, stamina, emblems and PRP records in a single UserData,
 * mostly in ObscuredTypes fields. Setting totalExp recomputes the experience bar and the stamina
 * and friend caps from MasterDataManager's user-level table. The level must therefore be set
 * before totalExp, and the master data must be loaded before a WorkUserData is built, because its
 * constructor sets totalExp. Stamina is kept as a base value plus a recovery start time and
 * brought up to date only when GetStamina is called, while SetPrpList rebuilds the PRP records and
 * their total from a JSON array.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System;
using System.Collections.Generic;

namespace Stage
{
    public class WorkUserData
    {
        public class UserData
        {
            /// <summary>
            /// One PRP record read from the JSON list: a live detail id with its score and prp
            /// value.
            /// </summary>
            public struct PrpData
            {
                ObscuredInt _liveDetailId;
                ObscuredInt _score;
                ObscuredInt _prp;

                public ObscuredInt liveDetailId
                {
                    get { return _liveDetailId; }
                    set { _liveDetailId = value; }
                }

                public ObscuredInt score
                {
                    get { return _score; }
                    set { _score = value; }
                }

                public ObscuredInt prp
                {
                    get { return _prp; }
                    set { _prp = value; }
                }
            }

            ObscuredInt _userId = 0;           //固有ID
            ObscuredString _userName;          //ユーザー名
            ObscuredString _comment;
            ObscuredInt _level = 0;            //レベル
            ObscuredInt _totalExp = 0;         //総経験値
            ObscuredInt _levelTotalExp = 0;    //レベルの総経験値（Ui用）
            ObscuredInt _levelExp = 0;         //レベルの経験値　（UI用）
            ObscuredInt _stamina = 0;          //スタミナ
            ObscuredInt _staminaMax = 0;       //最大スタミナ
            ObscuredLong _recoveryTime = 0;    //回復開始時間
            ObscuredInt _money = 0;            //鉱石
            ObscuredInt _friendPoint = 0;      //フレンドポイント
            ObscuredInt _jewelFree = 0;        //無償ジュエル
            ObscuredInt _jewelPurchase = 0;    //有償ジュエル
            ObscuredInt _friendNum = 0;        //現在のフレンド人数
            ObscuredInt _friendMax = 0;        //最大フレンド人数
            ObscuredInt _cardMaxNum = 0;       //所持カード最大数
            ObscuredInt _roomStrageMaxNum = 0; //ルーム倉庫最大数
            ObscuredString _inviteCode;        //招待コード
            ObscuredInt _totalPrp = 0;         //累計PRP
            ObscuredInt _fan = 0;              //ファン
            ObscuredInt _producerRank = 0;     //プロデューサーランク
            ObscuredInt _birth = 0;            //誕生日
            ObscuredInt _sumOfMoney = 0;       //累計課金額
            ObscuredInt _lastPaymentDate = 0;  //最終決済日
            ObscuredInt _dressId = 0;          //ドレスID
            ObscuredInt _emblemId;             //選択中の称号ID
            List<ObscuredInt> _haveEmblemList = new List<ObscuredInt>();           //所持称号[placeId]
            Dictionary<ObscuredInt, ObscuredInt> _haveEmblemDic = new Dictionary<ObscuredInt, ObscuredInt>();    //所持称号[emblemId, placeId]
            ObscuredInt _leaderSerialId = 0;   //リーダーのシリアルID
            ObscuredInt[] _supportSerialId = new ObscuredInt[4];	//使用中のアテンダントのシリアルID
            List<PrpData> _prpList;
            /// <summary>
            /// A plain int rather than an obscured one; it starts at -1.
            /// </summary>
            int _roomMysetMaxNum = -1;

            public UserData()
            {
                _prpList = new List<PrpData>();
            }

            public ObscuredInt userId
            {
                get { return _userId; }
                set { _userId = value; }
            }

            public ObscuredString userName
            {
                get { return _userName; }
                set { _userName = value; }
            }

            public ObscuredString comment
            {
                get { return _comment; }
                set { _comment = value; }
            }

            public ObscuredInt level
            {
                get { return _level; }
                set { _level = value; }
            }

            public ObscuredInt totalExp
            {
                get { return _totalExp; }
                // Recomputes levelExp, levelTotalExp, friendMax and staminaMax from the new value
                // using the current level, so changing level afterwards leaves them stale.
                set
                {
                    _totalExp = value;
                    SetExpData(_totalExp);
                }
            }

            /// <summary>
            /// This and the other getter-only level values (levelExp, staminaMax, friendMax) are
            /// written only by SetExpData.
            /// </summary>
            public ObscuredInt levelTotalExp
            {
                get { return _levelTotalExp; }
            }
            public ObscuredInt levelExp
            {
                get { return _levelExp; }
            }

            /// <summary>
            /// Write-only; the current stamina is read through GetStamina, which adds the
            /// time-based recovery.
            /// </summary>
            public ObscuredInt stamina
            {
                set { _stamina = value; }
            }

            public ObscuredInt staminaMax
            {
                get { return _staminaMax; }
            }

            public ObscuredLong recoveryTime
            {
                get { return _recoveryTime; }
                set { _recoveryTime = value; }
            }

            public ObscuredInt money
            {
                get { return _money; }
                set { _money = value; }
            }

            public ObscuredInt friendPoint
            {
                get { return _friendPoint; }
                set { _friendPoint = value; }
            }

            public ObscuredInt jewelFree
            {
                get { return _jewelFree; }
                set { _jewelFree = value; }
            }

            public ObscuredInt jewelPurchase
            {
                get { return _jewelPurchase; }
                set { _jewelPurchase = value; }
            }

            public ObscuredInt friendNum
            {
                get { return _friendNum; }
                set { _friendNum = value; }
            }

            public ObscuredInt friendMax
            {
                get { return _friendMax; }
            }

            public ObscuredInt cardMaxNum
            {
                get { return _cardMaxNum; }
                set { _cardMaxNum = value; }
            }

            public ObscuredInt roomStrageMaxNum
            {
                get { return _roomStrageMaxNum; }
                set { _roomStrageMaxNum = value; }
            }

            public ObscuredString inviteCode
            {
                get { return _inviteCode; }
                set { _inviteCode = value; }
            }

            /// <summary>
            /// Written only by SetPrpList, as the sum of the prp values it read.
            /// </summary>
            public ObscuredInt totalPrp
            {
                get { return _totalPrp; }
            }

            public ObscuredInt fan
            {
                get { return _fan; }
                set { _fan = value; }
            }

            public ObscuredInt producerRank
            {
                get { return _producerRank; }
                set { _producerRank = value; }
            }

            public ObscuredInt birth
            {
                get { return _birth; }
                set { _birth = value; }
            }

            public ObscuredInt sumOfMoney
            {
                get { return _sumOfMoney; }
                set { _sumOfMoney = value; }
            }

            public ObscuredInt lastPaymentDate
            {
                get { return _lastPaymentDate; }
                set { _lastPaymentDate = value; }
            }

            public ObscuredInt dressId
            {
                get { return _dressId; }
                set { _dressId = value; }
            }

            public ObscuredInt emblemId
            {
                get { return _emblemId; }
                // Zero is replaced by the fixed id 1000001, the same value the WorkUserData
                // constructor sets, so emblemId is never 0 after a set.
                set
                {
                    _emblemId = value;
                    if (_emblemId == 0)
                    {
                        _emblemId = 1000001;
                    }
                }
            }

            public List<ObscuredInt> haveEmblemList
            {
                get { return _haveEmblemList; }
            }

            public Dictionary<ObscuredInt, ObscuredInt> haveEmblemDic
            {
                get { return _haveEmblemDic; }
            }

            public ObscuredInt leaderSerialId
            {
                get { return _leaderSerialId; }
                set { _leaderSerialId = value; }
            }

            /// <summary>サポート中のスタッフ情報を取得.</summary>
            public ObscuredInt GetSupportSerialId(GameDefine.eAttributeType type)
            {
                // The slot is the attribute type's value minus one in a four-entry array, so only
                // types with values 1 to 4 are valid; a slot holding 0 or less falls back to the
                // leader's serial.
                int serial = _supportSerialId[(int)type - 1];
                if (serial > 0)
                {
                    return serial;
                }
                return _leaderSerialId;
            }

            /// <summary>サポート中のスタッフ情報をセット.</summary>
            public void SetSupportSerialId(GameDefine.eAttributeType type, int serialId)
            {
                // Storing 0 clears the slot, which makes GetSupportSerialId fall back to the
                // leader.
                _supportSerialId[(int)type - 1] = serialId;
            }

            public int roomMysetMaxNum
            {
                get { return _roomMysetMaxNum; }
                set { _roomMysetMaxNum = value; }
            }

            /// <summary>スタミナを取得.</summary>
            public int GetStamina()
            {
                int stamina = _stamina;
                // Below the cap, one point is added for each whole STAMINA_RECOVERY_TIME elapsed
                // on the server clock since recoveryTime, and integer division drops partial
                // intervals. For example, stamina 10 with max 50 and 3.5 elapsed intervals gives
                // 13, while 45 intervals would give 55, which is capped to 50. Stamina already at
                // or above the cap is returned unchanged.
                if (stamina < _staminaMax)
                {
                    int sabun = (int)((TimeUtil.GetServerTimeStamp() - _recoveryTime) / GameDefine.STAMINA_RECOVERY_TIME);
                    // A recoveryTime later than the server time makes the difference negative, so
                    // it is clamped to 0.
                    if (sabun < 0)
                    {
                        sabun = 0;
                    }
                    stamina += sabun;
                    if (stamina >= _staminaMax)
                    {
                        stamina = _staminaMax;
                    }
                }
                return stamina;
            }

            /// <summary>合計ダイヤを取得.</summary>
            public ObscuredInt GetJewelCount()
            {
                // The sum of the free and purchased balances.
                return _jewelFree + _jewelPurchase;
            }

            public void SetPrpList(JsonData prpList)
            {
                // The total and the list are rebuilt from scratch on each call, so earlier records
                // are discarded.
                _totalPrp = 0;

                _prpList.Clear();

                for (int i = 0; i < prpList.Count; i++)
                {
                    JsonData jsonData = prpList[i];
                    PrpData prpData = new PrpData();
                    // Each element is read for live_detail_id, score and prp, and its prp is added
                    // to totalPrp as it is read.
                    prpData.liveDetailId = jsonData["live_detail_id"].ToInt();
                    prpData.score = jsonData["score"].ToInt();
                    prpData.prp = jsonData["prp"].ToInt();

                    _totalPrp += prpData.prp;
                    _prpList.Add(prpData);
                }

                // Orders by score descending, then liveDetailId ascending on equal scores, so
                // (900, id 5), (900, id 3), (1200, id 7) sort to id 7, id 3, id 5.
                _prpList.Sort(delegate (PrpData x, PrpData y)
                {
                    if (x.score > y.score)
                    {
                        return -1;
                    }
                    else if (x.score == y.score)
                    {
                        if (x.liveDetailId < y.liveDetailId)
                        {
                            return -1;
                        }
                        else if (x.liveDetailId == y.liveDetailId)
                        {
                            return 0;
                        }
                    }
                    return 1;
                });
            }

            public List<PrpData> GetPrpList()
            {
                // Returns the stored list itself, so changes made by the caller alter this user's
                // records, and the next SetPrpList clears them.
                return _prpList;
            }

            public void SetExpData(int exp)
            {
                // A level at or past the table's maximum is clamped to it and shown as a full bar
                // of that level's span. Below it, levelExp is the progress past the current
                // level's threshold and levelTotalExp is the span to the next. Example: thresholds
                // of 100 at level 3 and 250 at level 4, with exp 160 at level 3, give levelExp 60
                // of 150.
                int lastLevel = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserLevel.GetMaxLevel();
                if (level >= lastLevel)
                {
                    _level = lastLevel;
                    _levelExp = CalcLevelExp(lastLevel) - CalcLevelExp(lastLevel - 1);
                    _levelTotalExp = CalcLevelExp(lastLevel) - CalcLevelExp(lastLevel - 1);
                }
                else
                {
                    _levelExp = exp - CalcLevelExp(level);
                    _levelTotalExp = CalcLevelExp(level + 1) - CalcLevelExp(level);
                }

                MasterUserLevel mul = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserLevel;
                MasterUserLevel.UserLevel userLevelData;
                // The caps come from the row of the possibly clamped level and are taken before
                // the exp == 0 reset below.
                userLevelData = mul.Get(_level);
                _friendMax = userLevelData.maxFriend;
                _staminaMax = userLevelData.maxStamina;

                // Zero experience forces level 1 with an empty bar whose total is level 1's own
                // threshold.
                if (exp == 0)
                {
                    _level = 1;
                    _levelExp = 0;
                    _levelTotalExp = CalcLevelExp(_level);
                }
                // When the next level's row exists and exp already exceeds its threshold, the bar
                // is shown full using the span from the previous level to the current one; the
                // level itself is not raised here.
                if (mul.Get(_level + 1) != null)
                {
                    if (exp > CalcLevelExp(_level + 1))
                    {
                        _levelExp = CalcLevelExp(_level) - CalcLevelExp(_level - 1);
                        _levelTotalExp = _levelExp;
                    }
                }
            }

            /// <summary>
            /// Returns the exp column of the master row for a level, treats any level at or above
            /// the maximum as the maximum, and returns -1 when the table has no row for that level.
            /// </summary>
            public ObscuredInt CalcLevelExp(int level)
            {
                int levelExp = -1;
                MasterUserLevel mul = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserLevel;
                int master_max_level = mul.GetMaxLevel();

                if (level >= master_max_level)
                {
                    levelExp = mul.Get(master_max_level).exp;
                }
                else if (mul.Get(level) != null)
                {
                    levelExp = mul.Get(level).exp;
                }
                return levelExp;
            }

            public bool isUsableEmblem(int emblemId)
            {
                // Only the emblemId-to-placeId dictionary is checked; haveEmblemList is not.
                if (_haveEmblemDic.ContainsKey(emblemId))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The single profile this wrapper exposes; userData returns this same instance every time.
        /// </summary>
        UserData _userData;

        public WorkUserData()
        {
            _userData = new UserData();
            // Defaults for a new user; level is set before totalExp because the totalExp setter
            // reads it.
            _userData.userId = 0;
            _userData.userName = string.Empty;
            _userData.comment = string.Empty;
            _userData.level = 1;
            _userData.totalExp = 0;
            _userData.stamina = 0;
            _userData.recoveryTime = 0;
            _userData.money = 0;
            _userData.friendPoint = 0;
            _userData.jewelFree = 0;
            _userData.jewelPurchase = 0;
            _userData.friendNum = 0;
            _userData.cardMaxNum = 0;
            _userData.inviteCode = string.Empty;
            _userData.fan = 0;
            _userData.producerRank = 0;
            _userData.birth = 0;
            _userData.sumOfMoney = 0;
            _userData.dressId = 0;
            _userData.lastPaymentDate = 0;
            // Set explicitly, though the emblemId setter would also turn 0 into this value.
            _userData.emblemId = 1000001;
            _userData.leaderSerialId = 0;
            // Clears all four support slots, so each falls back to the leader serial, which is
            // itself 0 here.
            _userData.SetSupportSerialId(GameDefine.eAttributeType.Cute, 0);
            _userData.SetSupportSerialId(GameDefine.eAttributeType.Cool, 0);
            _userData.SetSupportSerialId(GameDefine.eAttributeType.Passion, 0);
            _userData.SetSupportSerialId(GameDefine.eAttributeType.All, 0);
            _userData.roomMysetMaxNum = -1;
        }

        public UserData userData
        {
            get { return _userData; }
        }
    }
}
