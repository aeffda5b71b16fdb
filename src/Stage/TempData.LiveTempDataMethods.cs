/*
 * LiveTempData holds the live-related state that the TempData singleton keeps between scenes. This
 * includes guest-reload counters, song filters, five-slot set-list card arrays, party members
 * keyed by int, supporter and ranking lists, and the dates that switch on two features. Most
 * values are kept in obscured anti-cheat types, and plain int, long or bool accessors convert them
 * implicitly. The methods do four kinds of work: reset one group of state (score, medley, party,
 * tour, supporters, event return), build the tour song list from master data once, write set-list
 * cards by slot, and derive mode, quality and 3D/2D answers from _playMode. The constructor must
 * run first, because the card slots and several lists it allocates are used without null checks
 * later.
 */
using System.Collections.Generic;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// シーン間通信用の一時データ
    /// </summary>
    public partial class TempData : SingletonMonoBehaviour<TempData>
    {
        /// <summary>
        /// 生放送関連の一時データ
        /// </summary>
        public partial class LiveTempData
        {
            public partial struct PartyUserInfo
            {
                /// <summary>位置</summary>
                ObscuredInt _position;

                /// <summary>ユーザー名</summary>
                ObscuredString _userName;

                /// <summary>ユーザーレベル</summary>
                ObscuredInt _userLevel;

                /// <summary>ユーザーランク</summary>
                ObscuredInt _userRank;

                /// <summary>参加カードのシリアルID</summary>
                ObscuredInt _cardSerialId;

                /// <summary>スコア</summary>
                ObscuredInt _score;

                /// <summary>コンボ</summary>
                ObscuredInt _combo;

                /// <summary>最大コンボ</summary>
                ObscuredInt _maxCombo;

                /// <summary>イベントポイント</summary>
                ObscuredInt _eventPoint;

                /// <summary>追加イベントポイント</summary>
                ObscuredInt _addEventPoint;

                /// <summary>貢献度</summary>
                ObscuredInt _contributionRatio;

                /// <summary>称号ID</summary>
                ObscuredInt _emblemId;

                /// <summary>衣装ID</summary>
                ObscuredInt _costumeId;

                /// <summary>フレンドフラグ</summary>
                ObscuredBool _isFriend;

                /// <summary>状態</summary>
                ObscuredInt _userStatus;

                /// <summary>ホストフラグ</summary>
                ObscuredBool _isHost;

                /// <summary>ルーム効果（Vo）</summary>
                ObscuredInt _roomEffectVocal;

                /// <summary>ルーム効果（Da）</summary>
                ObscuredInt _roomEffectDance;

                /// <summary>ルーム効果（Vi）</summary>
                ObscuredInt _roomEffectVisual;
                //ユーザーカード情報
                public WorkCardData.CardData cardData;
            }

            /// <summary>
            /// ゲストリロード開始時間
            /// </summary>
            public ObscuredTypes.ObscuredLong _guestReloadStartTime = 0;

            /// <summary>
            /// ゲストリロード現在回数
            /// </summary>
            public ObscuredTypes.ObscuredInt _guestReloadCurrentCount = 0;

            /// <summary>
            /// ゲストリロード制限回数
            /// </summary>
            public ObscuredTypes.ObscuredInt _guestReloadLimitCount = 5;

            /// <summary>
            /// ゲストリロードクールタイム
            /// </summary>
            public ObscuredTypes.ObscuredInt _guestReloadCoolTime = 30;

            /// <summary>
            /// ゲストリロード最終回の時間
            /// </summary>
            public ObscuredTypes.ObscuredLong _guestReloadLastTime = 0;

            /// <summary>
            /// 前回のパラメータソートタイプ
            /// </summary>
            public ObscuredTypes.ObscuredInt _lastParameterSortType = (int)PartyEditPartyData.eCardBaseParameter.NONE;

            /// <summary>
            /// ゲストリロード回数（ローカル用、リロード中はこっちで数える）
            /// </summary>
            public ObscuredTypes.ObscuredInt _guestLoalReloadCount = 0;

            /// <summary>
            /// 選択中ライブID（プレイ中以外で扱ってるので要注意）
            /// </summary>
            public ObscuredTypes.ObscuredInt _currentHoldLiveId = 0;

            /// <summary>
            /// ピーニャ企画ランダム選曲 開始時間（サーバーTimeStamp）
            /// </summary>
            public ObscuredTypes.ObscuredLong _pinyaRandomSelectStartTime = 0;

            /// <summary>
            /// ピーニャ企画ランダム選曲 収集P解放 解放値
            /// </summary>
            public ObscuredTypes.ObscuredInt _pinyaRandoSelectUnlockPLevel = int.MaxValue;

            /// <summary>
            /// ピーニャ企画ランダム選曲中か
            /// </summary>
            public ObscuredTypes.ObscuredBool _isPinyaRandomSelect = false;

            /// <summary>
            /// ピーニャ企画ランダム選曲 リクエスト可能フィルタータイプ
            /// </summary>
            public ObscuredTypes.ObscuredInt _pinyaRandomSelectFilterType = 15;

            /// <summary>
            /// ピーニャ企画ランダム選曲 本リクエスト中のライブID
            /// </summary>
            public ObscuredTypes.ObscuredInt _pinyaRequestCurrentSelectedLiveId = 0;

            /// <summary>
            /// 前回のセレクト画面でのライブID
            /// </summary>
            public ObscuredTypes.ObscuredInt _preSelectLiveId = 0;

            /// <summary>
            /// 前回のセレクト画面でのライブ詳細ID
            /// </summary>
            public ObscuredTypes.ObscuredInt _preSelectLiveDetailId = 0;
            
            /// <summary>
            /// SRankダイアログからの終了フラグ
            /// </summary>
            public ObscuredTypes.ObscuredBool _sendDiscardStartFlag = false;

            /// <summary>
            /// アドリブ用ライブデータリスト
            /// </summary>
            public List<WorkLiveData.LiveData> tourWorkLiveDataList
            {
                get
                {
                    // Returns the backing list itself, not a copy, so callers see and can change
                    // the same list. SetTourWorkLiveData creates it if it is null and fills it if
                    // it is empty.
                    return _tourWorkLiveDataList;
                }
            }

            /// <summary>
            /// ゲストフラグ
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isAudience = true;

            /// <summary>
            /// サウンドタイプ
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _soundType = 0;

            /// <summary>
            /// 選択イベントアイテム倍率
            /// </summary>
            public ObscuredTypes.ObscuredInt _selectEventItemRatio = 100;

            /// <summary>
            /// 選択スタミナ倍率
            /// </summary>
            public ObscuredTypes.ObscuredInt _selectStaminaRatio = 0;

            /// <summary>
            /// スタミナ回復確認チェック
            /// </summary>
            public ObscuredTypes.ObscuredBool _checkHealStamina = false;

            /// <summary>
            /// These five accessors expose the obscured guest-reload fields as plain long or int.
            /// The conversion is implicit in both directions, and no range or limit checks are
            /// made, so a count can go above guestReloadLimitCount unless callers compare it
            /// themselves.
            /// </summary>
            public long guestReloadStartTime
            {
                get { return _guestReloadStartTime; }
                set { _guestReloadStartTime = value; }
            }

            public int guestReloadCurrentCount
            {
                get { return _guestReloadCurrentCount; }
                set { _guestReloadCurrentCount = value; }
            }

            public int guestReloadLimitCount
            {
                get { return _guestReloadLimitCount; }
                set { _guestReloadLimitCount = value; }
            }

            public int guestReloadCoolTime
            {
                get { return _guestReloadCoolTime; }
                set { _guestReloadCoolTime = value; }
            }

            public long guestReloadLastTime
            {
                get { return _guestReloadLastTime; }
                set { _guestReloadLastTime = value; }
            }

            /** フィルタータイプ変数群 **/
            /// <summary>
            /// フリー時の絞込み
            /// </summary>
            public LiveDefine.eLiveSelectFliterType _songFilterType = LiveDefine.eLiveSelectFliterType.All;

            /// <summary>
            /// ツアー時の絞込み
            /// </summary>
            public LiveDefine.eLiveSelectFliterType _songTourFilterType = LiveDefine.eLiveSelectFliterType.All;

            /// <summary>
            /// メドレー、ミディの戦闘中を現す
            /// </summary>
            public ObscuredTypes.ObscuredInt _medleyEncoreType = 1;

            /// <summary>
            /// ツアー最後にプレイした楽曲の難易度ID
            /// </summary>
            public ObscuredTypes.ObscuredInt _tourLastPlayDetailId = 0;

            /// <summary>
            /// ライブ開始可能Voiceカードのリソースid
            /// </summary>
            public ObscuredTypes.ObscuredInt _liveStartVoiceCardId = -1;

            /// <summary>
            /// リハーサルフラグ
            /// </summary>
            public ObscuredTypes.ObscuredBool _isRehearsal = false;

            /**パーティー用**/

            /// <summary>
            /// パーティーユーザーリスト
            /// </summary>
            public Dictionary<int, PartyUserInfo> _partyUserList = new Dictionary<int, PartyUserInfo>();

            /// <summary>
            /// マッチキャンセルのリトライが可能か
            /// </summary>
            public ObscuredTypes.ObscuredBool _matchingCancelEnable = false;

            /// <summary>
            /// マッチキャンセルが押されたフラグ
            /// </summary>
            public ObscuredTypes.ObscuredBool _matchingCancelFlag = false;

            /// <summary>
            /// パーティーシングルフラグ
            /// </summary>
            public ObscuredTypes.ObscuredBool _isPartySingleMode = false;

            //LiveCategoryView(MusicSelect)⇒LiveScoutingEnter等、遷移用
            /// <summary>
            /// ライブアイドルシリアルID
            /// </summary>
            public ObscuredTypes.ObscuredInt _selectUnitId = 0;

            /** イベントリターンData **/
            /// <summary>
            /// イベントから戻ったフラグ
            /// </summary>
            public ObscuredTypes.ObscuredBool _isCameFromEvent = false;

            /** セットリストユニットカード **/
            /// <summary>
            /// セットリストのカードID（表示に使用、リフレッシュ時のデータが必要）
            /// </summary>
            public int[] _dressID = new int[5];

            /// <summary>
            /// セットリストのカード情報（表示に使用、リフレッシュ時のデータが必要）
            /// </summary>
            public WorkCardData.CardData[] _unitCardData = new WorkCardData.CardData[5];

            /// <summary>
            /// セットリストのカードID（通信使用、リフレッシュ時に上書きしない）
            /// </summary>
            public int[] _unitCardId = new int[5];

            /// <summary>
            /// サポーターのシリアルIDリスト
            /// </summary>
            public List<ObscuredTypes.ObscuredInt> _supporterSerialIdList = new List<ObscuredTypes.ObscuredInt>();

            /// <summary>
            /// ログ出力用
            /// スキル発動乱数の初期化値
            /// </summary>
            public ObscuredTypes.ObscuredInt _logSkillRandomSeed = 0;

            /// <summary>
            /// ログ出力用
            /// （サポーター含）スキル発動条件個数
            /// </summary>
            public ObscuredTypes.ObscuredInt[] _logSkillAppearArray = new ObscuredTypes.ObscuredInt[5];

            //ライブ並び順変更実装日、マスター化+実装日
            ObscuredTypes.ObscuredInt _liveSortAddEnableDate = -1;
            /// <summary>
            /// The two feature dates start at -1. Any value of 0 or less counts as "no date
            /// received", and the Check methods below then return without touching the global
            /// flags.
            /// </summary>
            ObscuredTypes.ObscuredInt _liveMasterPlusEnableDate = -1;

            //***********************************

            public LiveTempData()
            {
                //ユニットカードデータ
                for (int i = 0; i < 5; i++)
                {
                    // Every slot gets its own CardData instance, so SetUnitCardData,
                    // SetUnitCardDataEnable2D/3D and InitUnitCardDataEnable can write into
                    // _unitCardData[i] directly. The 0 written to _unitCardId means no card has
                    // been chosen for that slot yet.
                    _unitCardData[i] = new WorkCardData.CardData();
                    _unitCardId[i] = 0;
                }
                //サポーター
                _selectSupporterInfo = new SupporterInfo();
                // The supporter lists are three separate instances, so clearing or refilling one
                // does not affect the others.
                _supporterList = new List<SupporterInfo>();
                _surpporterListCache = new List<SupporterInfo>();
                _lastDisplaySurpporterList = new List<SupporterInfo>();
                //全国ページ
                _rankingList = new List<RankingInfo>();
                //
                _sendDiscardStartFlag = false;
                //メドレー
                _medleyLiveDetailIdList = new List<ObscuredTypes.ObscuredInt>();
            }

            /// <summary>
            /// ライブ並び順変更実装日
            /// </summary>
            public ObscuredTypes.ObscuredInt liveSortAddEnableDate
            {
                // Unlike the guest-reload accessors, this property and the next hand out the
                // obscured type itself rather than an int.
                get { return _liveSortAddEnableDate; }
                set { _liveSortAddEnableDate = value; }
            }

            /// <summary>
            /// マスター化+実装日
            /// </summary>
            public ObscuredTypes.ObscuredInt liveMasterPlusEnableDate
            {
                get { return _liveMasterPlusEnableDate; }
                set { _liveMasterPlusEnableDate = value; }
            }

            //***********************************
            //カードデータをステージ順で取得
            public WorkCardData.CardData GetCardDataFromStandPosition(int index)
            {
                // The stage-position index is translated through LiveDefine.NUM_CHARACTER_POSITION
                // into a set-list slot. So index is a position on stage, not a slot number, and
                // the table value must fall within the five slots of _unitCardData or an
                // IndexOutOfRangeException is thrown.
                return _unitCardData[LiveDefine.NUM_CHARACTER_POSITION[index]];
            }

            //ライブスコアの初期化
            public void InitScore()
            {
                // Resets the per-play judgement counts, combo, score, hakoyure values, life and
                // tention to zero before a play. _medleyMaxCombo is the only medley field reset
                // here; the rest are left to MedleyDataClear.
                _miss = 0;
                _bad = 0;
                _nice = 0;
                _great = 0;
                _perfect = 0;
                _combo = 0;
                _score = 0;
                _hakoyure = 0;
                _hakoyureValue = 0;
                _medleyMaxCombo = 0;
                _life = 0;
                _tention = 0;
                // An empty string is used as the reset value of the continue hash, together with
                // the None update state.
                _continueHash = "";
                _nonLiveEndUpdateState = eNonUpdateState.None;
            }

            /// <summary>
            /// メドレーのデータを消去
            /// </summary>
            public void MedleyDataClear()
            {
                // Returns every medley progress and bonus field to zero or false, including the
                // jewel cost of recovery. The detail-id list is emptied in place rather than
                // replaced, which relies on the constructor having allocated it.
                _medleyStep = 0;
                _medleyType = 0;
                _medleyTotalNotes = 0;
                _medleyRetireFlag = false;
                _medleySRankScore = 0;
                _medleyMaxHakoyure = 0;
                _medleyLiveDetailIdList.Clear();
                _medleyVocalBonusPercent = 0;
                _medleyDanceBonusPercent = 0;
                _medleyVisualBonusPercent = 0;
                _medleyGrooveLotNum = 0;
                _medleyGrooveChangeNeedMoney = 0;
                _recoveryNeedJewel = 0;
            }

            /// <summary>
            /// パーティーのデータを消去
            /// </summary>
            public void PartyDataClear()
            {
                // Leaves single mode and empties the member dictionary. The dictionary instance is
                // kept, so any code holding a reference to it sees it empty.
                _isPartySingleMode = false;
                _partyUserList.Clear();
            }

            /// <summary>
            /// アドリブのデータを消去
            /// </summary>
            public void TourDataClear()
            {
                // Clears the tour counters, then makes sure _tourLiveList holds three entries with
                // order 1, 2 and 3 and zero ids. It also makes sure _tourExcludeLiveIdList holds
                // two zero entries.
                _tourLiveNum = 0;
                _tourDirectFlag = false;
                _tourUnitDisplayId = 0;
                _tourStep = 0;


                // A null list is built with three new entries. An existing list is reset in place,
                // and that branch needs at least three entries or indexing throws.
                if(_tourLiveList == null)
                {
                    //アドリブ
                    _tourLiveList = new List<TourLiveInfo>();
                    for (int i = 0; i < 3; ++i)
                    {
                        TourLiveInfo badge = new TourLiveInfo();
                        badge.order = i + 1;
                        badge.liveId = 0;
                        badge.liveDetailId = 0;
                        badge.settingUnit = 0;
                        // CreateLists is called on each entry, both new and reused, so the
                        // per-entry lists are set up again each time the tour is reset.
                        badge.CreateLists();

                        //アドリブ情報登録
                        _tourLiveList.Add(badge);
                    }
                }
                else
                {
                    for (int i = 0; i < 3; ++i)
                    {
                        var badge = _tourLiveList[i];
                        badge.order = i + 1;
                        badge.liveId = 0;
                        badge.liveDetailId = 0;
                        badge.settingUnit = 0;
                        badge.CreateLists();

                        // The entry is written back because, if TourLiveInfo is a value type, var
                        // badge is only a copy and the reset would otherwise be lost.
                        _tourLiveList[i] = badge;
                    }
                }

                //除外ID関連
                if (_tourExcludeLiveIdList == null)
                {
                    //除外対象ツアーLiveのId
                    _tourExcludeLiveIdList = new List<int>();

                    // A new exclude list receives two zeros first, so that the index loop below
                    // can assign slots 0 and 1.
                    for (int i = 0; i < 2; ++i)
                    {
                        _tourExcludeLiveIdList.Add(0);
                    }
                }

                // Runs for both new and existing lists. An existing list shorter than two entries
                // would throw here.
                for (int i = 0; i < 2; ++i)
                {
                    _tourExcludeLiveIdList[i] = 0;
                }
            }

            /// <summary>
            /// アドリブのユニットデータのみ消去(ユニット選択キャンセル時)
            /// </summary>
            public void TourLiveUnitDataClear()
            {
                // Unlike TourDataClear, this keeps the tour counters and the exclude ids, and
                // resets only the three setlist entries.
                if (_tourLiveList == null)
                {
                    //アドリブ
                    _tourLiveList = new List<TourLiveInfo>();
                    for (int i = 0; i < 3; ++i)
                    {
                        TourLiveInfo info = new TourLiveInfo();
                        info.order = i + 1;
                        info.liveId = 0;
                        info.liveDetailId = 0;
                        info.settingUnit = 0;
                        //アドリブ情報登録
                        _tourLiveList.Add(info);
                    }
                }
                else
                {
                    // For existing entries, the serial, dress and supporter id lists are emptied
                    // with Clear instead of being recreated. The entry is then written back for
                    // the same value-type reason as in TourDataClear.
                    for (int i = 0; i < 3; ++i)
                    {
                        var info = _tourLiveList[i];
                        info.order = i + 1;
                        info.liveId = 0;
                        info.liveDetailId = 0;
                        info.settingUnit = 0;
                        info.liveSerialIdList.Clear();
                        info.liveDressIdList.Clear();
                        info.supporterSerialIdList.Clear();
                        _tourLiveList[i] = info;
                    }
                }
            }

            /// <summary>
            /// アドリブの除外データのみ消去(スキップ中断時)
            /// </summary>
            public void TourExcludeClear()
            {
                //除外ID関連
                if (_tourExcludeLiveIdList != null)
                {
                    // When the exclude list is null nothing happens. Otherwise both slots go back
                    // to 0, and at least two entries are needed.
                    for (int i = 0; i < 2; ++i)
                    {
                        _tourExcludeLiveIdList[i] = 0;
                    }
                }
            }
            
            /// <summary>
            /// アドリブ用ライブデータを取得する
            /// </summary>
            public void SetTourWorkLiveData()
            {
                //初期化
                if (_tourWorkLiveDataList == null)
                {
                    // The list is created on first use. The filtering below then runs only while
                    // the list is empty, so repeated calls keep the first result until something
                    // empties the list.
                    _tourWorkLiveDataList = new List<WorkLiveData.LiveData>();
                }

                //まだ増やされていなかったら
                if (_tourWorkLiveDataList.Count == 0)
                {
                    // The master data and the tour user data are read from their singletons, and
                    // the event id of the current tour selects both the tour record and its
                    // exclude list.
                    MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
                    WorkTourUserData.TourUserData tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;

                    //ツアーイベントデータを取得する
                    MasterTourData.TourData wTourData = masterData.masterTourData.Get((int)tourUserData.eventId);

                    //ツアー除外楽曲リストを取得する
                    List<MasterTourLiveExclude.TourLiveExclude> excludeList = masterData.masterTourLiveExclude.GetListWithEventIdOrderByLiveIdAsc((int)tourUserData.eventId);

                    // The exclude records are reduced to a plain list of live ids so that each
                    // song can be tested with Contains.
                    List<int> excludeLiveIdList = new List<int>();
                    for (int i = 0; i < excludeList.Count; ++i)
                    {
                        excludeLiveIdList.Add((int)excludeList[i].liveId);
                    }

                    //楽曲データを解析する
                    var dic = masterData.masterLiveData.dictionary;
                    //ツアー用楽曲を抽出する
                    foreach (var pair in dic)
                    {
                        //ランダムライブなら外す
                        if (LiveUtils.IsPinyaRequestLiveId((int)pair.Value.id))
                        {
                            // Live ids recognised by LiveUtils.IsPinyaRequestLiveId are never part
                            // of the tour list.
                            continue;
                        }

                        //ツアー対象外楽曲リスト内
                        if (excludeLiveIdList.Contains((int)pair.Value.id))
                        {
                            //かつツアー限定楽曲でなければ弾く
                            if ((int)pair.Value.id != (int)wTourData.eventLiveId)
                            {
                                // An id on the exclude list is dropped unless it is the tour's own
                                // eventLiveId. For example, if id 7 is excluded and eventLiveId is
                                // 7, song 7 passes this check.
                                continue;
                            }
                        }
                        //ライブ限定なら弾く
                        if ((int)pair.Value.eventType != (int)LiveDefine.eEventType.NONE)
                        {
                            //専用楽曲でなければ外す
                            if ((int)pair.Value.id != (int)wTourData.eventLiveId)
                            {
                                // A song with any event type other than NONE is kept only when it
                                // is the tour's eventLiveId. So event songs from other events
                                // never enter the list, even if they are not excluded.
                                continue;
                            }
                        }
                        //ライブ曲情報取得
                        WorkLiveData.LiveData livedata = new WorkLiveData.LiveData();
                        // Each kept song is wrapped in a new LiveData, set up with its id, two
                        // true flags and the tour's eventLiveId, and appended in the order the
                        // master dictionary enumerates.
                        livedata.SetId((int)pair.Value.id, true, true, (int)wTourData.eventLiveId);
                        _tourWorkLiveDataList.Add(livedata);
                    }
                }
            }

            /// <summary>
            /// セットリストのデータのVisible切り替え関数2D
            /// </summary>
            public void SetUnitCardDataEnable2D(int index, bool isEnable)
            {
                // The index is a set-list slot from 0 to 4 and is used without a bounds check.
                _unitCardData[index].is2DLiveEnable = isEnable;
            }

            /// <summary>
            /// セットリストのデータのVisible切り替え関数3D
            /// </summary>
            public void SetUnitCardDataEnable3D(int index, bool isEnable)
            {
                _unitCardData[index].is3DLiveEnable = isEnable;
            }

            /// <summary>
            /// セットリストのデータのVisibleを初期化
            /// </summary>
            public void InitUnitCardDataEnable(bool flag)
            {
                // Sets the 2D and 3D flags of all five slots to the same value, for example false
                // for all before single slots are switched on again.
                for (int i = 0; i < _unitCardData.Length; ++i)
                {
                    _unitCardData[i].is2DLiveEnable = flag;
                    _unitCardData[i].is3DLiveEnable = flag;
                }
            }

            /// <summary>
            /// イベントからの戻りの一時データを消す
            /// </summary>
            public void EventReturnDataClear()
            {
                // Clearing both values makes isReturnEventView false until both are set again.
                _isCameFromEvent = false;
                _returnView = StageSceneDefine.eViewId.None;
            }

            /// <summary>
            /// 戻り先がイベント関連か
            /// </summary>
            public bool isReturnEventView()
            {
                // Both conditions are needed: the flag alone, or a return view alone, does not
                // count as an event return.
                return _isCameFromEvent && _returnView != StageSceneDefine.eViewId.None;
            }

            /// <summary>
            /// セットリストのカードをセットするバージョン
            /// </summary>
            /// <param name="index"></param>
            /// <param name="cardId"></param>
            public void SetUnitCardData(int index, int cardId)
            {
                // Builds a default card from an id only: zero exp, step and love, skill level 1,
                // no leader, unit, favorite or protect marks, and all four potentials at 0. This
                // contrasts with the CardData overload below, which copies an existing card.
                _unitCardData[index].SetCardId(cardId);
                _unitCardData[index].exp = 0;
                _unitCardData[index].step = 0;
                _unitCardData[index].love = 0;
                _unitCardData[index].SetLiveSkillLevel(1);
                _unitCardData[index].isLeader = false;
                _unitCardData[index].isUnit = false;
                _unitCardData[index].isFavorite = false;
                _unitCardData[index].isProtect = false;
                _unitCardData[index].getTime = 0;

                _unitCardData[index].SetPotential(GameDefine.ePotentialType.Vocal, 0);
                _unitCardData[index].SetPotential(GameDefine.ePotentialType.Dance, 0);
                _unitCardData[index].SetPotential(GameDefine.ePotentialType.Visual, 0);
                _unitCardData[index].SetPotential(GameDefine.ePotentialType.Life, 0);
            }

            /// <summary>
            /// セットリストのカードをセットするバージョン
            /// </summary>
            /// <param name="index"></param>
            /// <param name="cardData"></param>
            public void SetUnitCardData(int index, WorkCardData.CardData cardData)
            {
                // Copies the given card into the slot's own CardData instance, so the slot keeps
                // its identity.
                _unitCardData[index].SetData(cardData);

                // The potentials are then set one by one for types 0 to 3, that is Vocal, Dance,
                // Visual and Life, assuming the enum values line up with cardData.potential
                // indices. The array therefore needs at least four elements.
                for (int i = 0; i < 4; ++i)
                {
                    _unitCardData[index].SetPotential((GameDefine.ePotentialType)i, cardData.potential[i]);
                }
            }

            /// <summary>
            /// サポーター情報のクリア
            /// </summary>
            public void SelectSupporterInfoClear()
            {
                // After this the selected supporter has cardData set to null and an empty name, so
                // readers must handle a missing card.
                _selectSupporterInfo.supporterId = 0;
                _selectSupporterInfo.supporterName = string.Empty;
                _selectSupporterInfo.supporterRank = 0;
                _selectSupporterInfo.supporterLevel = 0;
                _selectSupporterInfo.friendFlag = false;
                _selectSupporterInfo.addFriendPoint = 0;
                _selectSupporterInfo.serialId = 0;
                _selectSupporterInfo.cardData = null;
                _selectSupporterInfo.sortIndex = 0;
                _selectSupporterInfo.emblemId = 0;
            }





            /// <summary>
            /// チュートリアルモードか
            /// </summary>
            public ObscuredTypes.ObscuredBool isTutorial
            {
                get
                {
                    // Both tutorial play modes count. The bool result converts implicitly to
                    // ObscuredBool.
                    return (
                          _playMode == eLivePlayMode.tutorial_type_1 ||
                          _playMode == eLivePlayMode.tutorial_type_2);
                }
            }

            /// <summary>
            /// コミュモードか
            /// </summary>
            public ObscuredTypes.ObscuredBool isCommu
            {
                get
                {
                    // Commu MV counts as both commu and MV, so isCommu and isMV can be true
                    // together.
                    return (
                          _playMode == eLivePlayMode.commu ||
                          _playMode == eLivePlayMode.commu_musicvideo
                          );
                }
            }

            /// <summary>
            /// MVモードか（コミュも含む）
            /// </summary>
            public ObscuredTypes.ObscuredBool isMV
            {
                get
                {
                    return ( 
                          _playMode == eLivePlayMode.musicvideo   ||
                          _playMode == eLivePlayMode.commu_musicvideo
                          );
                }
            }

            /// <summary>
            /// 前回のプレイモードがMVモード（コミュMVも含む）か
            /// </summary>
            public ObscuredTypes.ObscuredBool isPlayOldMV
            {
                get
                {
                    // Reads _oldPlayMode instead of _playMode, so the result describes the play
                    // before the current one.
                    return (
                          _oldPlayMode == eLivePlayMode.musicvideo ||
                          _oldPlayMode == eLivePlayMode.commu_musicvideo
                          );
                }
            }

            /// <summary>
            /// プレイモードに応じたクオリティー
            /// </summary>
            public LocalData.OptionData.eQualityType playModeQuality
            {
                get 
                {
                    // Before the LocalData singleton exists, the getter returns Quality_Unknown
                    // for every mode, even commu mode, whose value does not come from LocalData.
                    // Is2DMode then returns true and isPlayMode3D false.
                    if (SingletonMonoBehaviour<LocalData>.IsInstanceEmpty())
                    {
                        return LocalData.OptionData.eQualityType.Quality_Unknown;
                    }
                    

                    // The quality source depends on the mode: both MV modes use the option's
                    // mv_quality, commu uses _commuQuality held on this object, and every other
                    // mode uses the general option quality.
                    switch(_playMode)
                    {
                        case eLivePlayMode.commu_musicvideo:
                        case eLivePlayMode.musicvideo:
                            {
                                return SingletonMonoBehaviour<LocalData>.instance.option.mv_quality;
                            }
                        case eLivePlayMode.commu:
                            {
                                return _commuQuality;
                            }
                        default:
                            {
                                return SingletonMonoBehaviour<LocalData>.instance.option.quality;
                            }
                    }
                }
                set 
                {
                    // Without a LocalData instance the assignment is dropped, commu mode included,
                    // so _commuQuality keeps its old value.
                    if(SingletonMonoBehaviour<LocalData>.IsInstanceEmpty())
                    {
                        return;
                    }

                    // Writes to the same store the getter reads for the current _playMode. A value
                    // set in one mode is therefore not seen after _playMode changes to a mode that
                    // uses another store.
                    switch(_playMode)
                    {
                        case eLivePlayMode.commu_musicvideo:
                        case eLivePlayMode.musicvideo:
                            {
                                SingletonMonoBehaviour<LocalData>.instance.option.mv_quality = value;
                            }
                            break;
                        case eLivePlayMode.commu:
                            {
                                _commuQuality = value;
                            }
                            break;
                        default:
                            {
                                SingletonMonoBehaviour<LocalData>.instance.option.quality = value;
                            }
                            break;
                    }
                }
            }

            /// <summary>
            /// プレイ時のモードが3Dか
            /// </summary>
            public bool isPlayMode3D
            {
                get
                {
                    // Both the full 3D quality and the light 3D quality count as 3D.
                    var quality = playModeQuality;
                    return quality == LocalData.OptionData.eQualityType.Quality3D || quality == LocalData.OptionData.eQualityType.Quality3D_Light;
                }
            }

            /// <summary>
            /// プレイ時のモードが2Dか
            /// </summary>
            public bool Is2DMode()
            {
                var quality = playModeQuality;
                // Unknown quality is treated as 2D. Any quality value that is neither 2D, Unknown
                // nor one of the 3D types makes both Is2DMode and isPlayMode3D false.
                if(quality == LocalData.OptionData.eQualityType.Quality2D || quality == LocalData.OptionData.eQualityType.Quality_Unknown)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// 季節背景データを適用するか
            /// </summary>
            public bool IsAdaptSeasonBgData()
            {
                // Commu and tutorial plays never apply seasonal background data; every other mode
                // does.
                if (isCommu || isTutorial)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// UIカメラを取得
            /// </summary>
            public UnityEngine.Camera GetUICamera()
            {
                // Tutorial mode returns null instead of the scene's main camera, so callers must
                // accept a null camera.
                if (!isTutorial)
                {
                    return SceneManager.instance.mainCamera;
                }

                return null;
            }

            /// <summary>
            /// プレイユニットのカードIDを取得
            /// </summary>
            public int GetPlayUnitCardID(int index)
            {
                int seriesID = 0;

                // Returns the series id of the slot's card rather than its card id.
                switch (_playMode)
                {
                    //カードが取得できないモードではマスタから取る(中身のカードが空になる対応）
                    case eLivePlayMode.Daikoku:
                    case eLivePlayMode.musicvideo:
                    case eLivePlayMode.medley:
                        {
                            // For Daikoku, MV and medley, the series is looked up in master card
                            // data through _unitCardId[index], the id kept for communication.
                            // _unitCardData is not read in these modes.
                            var masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(_unitCardId[index]);
                            seriesID = masterCardData.seriesId;
                        }
                        break;

                    default:
                        {
                            // Every other mode asks the slot's CardData for its series id, so the
                            // slot must have been filled by SetUnitCardData first.
                            seriesID = _unitCardData[index].GetSeriesId();
                        }
                        break;
                }
                return seriesID;
            }

            /// <summary>
            /// ライブ並び順変更結果受け取り用
            /// </summary>
            public void CheckLiveSortAddEnabled()
            {
                //既に有効の時はチェックしない
                if (GameDefine.LIVE_SORT_ADD_ENABLE)
                {
                    // The global flag acts as a one-way latch: once it is true this method never
                    // checks again and never sets it back to false.
                    return;
                }

                //-1の時は判定しない
                if (_liveSortAddEnableDate <= 0)
                {
                    // The default of -1, or any value of 0 or less, means no date has been
                    // received.
                    return;
                }

                // The flag switches on when the server time has reached the date. For example,
                // with a date of 1000 a server time of 999 leaves it off and 1000 turns it on.
                if (_liveSortAddEnableDate <= TimeUtil.GetServerTimeStamp())
                {
                    GameDefine.LIVE_SORT_ADD_ENABLE = true;
                }
            }

            /// <summary>
            /// マスター化+結果受け取り用
            /// </summary>
            public void CheckLiveMasterPlusEnabled()
            {
                //既に有効の時はチェックしない
                if (GameDefine.MASTER_PLUS_ENABLE)
                {
                    // Same latch as CheckLiveSortAddEnabled, applied to the master-plus flag.
                    return;
                }

                //-1の時は判定しない
                if (_liveMasterPlusEnableDate <= 0)
                {
                    return;
                }

                // Compared against the same server timestamp, so both features switch on by server
                // time, not device time.
                if (_liveMasterPlusEnableDate <= TimeUtil.GetServerTimeStamp())
                {
                    GameDefine.MASTER_PLUS_ENABLE = true;
                }
            }
        }
    }
}
