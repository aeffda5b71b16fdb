/*
 * Keeps a cache of LiveData objects keyed by live table ID. Each LiveData binds a live's master
 * live, music and music-info rows, plus a five-slot array of per-difficulty detail entries, where
 * slot i holds difficulty i + 1. The query methods look up the live, then scan or index that array
 * by status (Lock, Playable, Clear) to answer clear, unlock, nearest-open-difficulty, MV-mode and
 * master-plus questions. For non-tour lives the slots hold the same detail objects as
 * WorkDataManager's liveDetailData dictionary, so the status writes here are visible there.
 * Building any LiveData reads the MasterDataManager singleton, so master data must be loaded
 * first.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class WorkLiveData
    {
        /// <summary>
        /// Maps a live table ID to its LiveData; AddLiveData is the only method here that adds
        /// entries.
        /// </summary>
        Dictionary<int, LiveData> _dictionary = new Dictionary<int, LiveData>();
        /// <summary>
        /// Returns the dictionary instance itself, not a copy, so callers can add or remove entries
        /// directly.
        /// </summary>
        public Dictionary<int, LiveData> dicitionary { get { return _dictionary; } }

        /// <summary>
        /// Seeds the cache with live ID 1, so construction depends on master data that already
        /// contains that ID and its music rows.
        /// </summary>
        public WorkLiveData()
        {
            AddLiveData(1);
        }

        /// <summary>
        /// 楽曲データ追加
        /// </summary>
        /// <param name="liveId">ライブTable.ID</param>
        public void AddLiveData(int liveId)
        {
            // A new LiveData is always built, even when the ID is already cached. Its SetId runs
            // with the default non-tour arguments, so detail slots are taken from, or added to,
            // WorkDataManager's shared detail dictionary.
            var data = new LiveData();
            data.SetId(liveId);
            // すでに存在してたらReplaceする
            if (_dictionary.ContainsKey(liveId)) { _dictionary[liveId] = data; }
            else { _dictionary.Add(liveId, data); }
        }

        /// <summary>
        /// クリア判定
        /// </summary>
        /// <param name="liveDataId"></param>
        /// <returns></returns>
        public ObscuredBool GetIsClear(int liveDataId, int liveDifficulty)
        {
            // Reports whether the requested difficulty or any harder one is cleared, so clearing
            // Master also counts as clearing Normal.
            ObscuredBool retValue = false;

            if (_dictionary.ContainsKey(liveDataId) == false)
            {
                return false;
            }

            var data = _dictionary[liveDataId];
            WorkLiveDetailData.LiveDetailData[] liveDetailDatas = data.GetLiveDetailDataList();
            // The scan starts at slot liveDifficulty - 1 and moves toward harder slots. For
            // example, liveDifficulty 2 checks slots 1 through 4 and stops at the first Clear.
            for (int i = liveDifficulty - 1; i < liveDetailDatas.Length; i++)
            {
                // Slots are null when the live has no chart for that difficulty (a zero in the
                // master difficulty list).
                if (liveDetailDatas[i] == null) { continue; }

                // イベントでないライブのマスター＋は考慮に入れない
                if ((int)liveDetailDatas[i].GetDifficultyType() == (int)LiveDefine.eLiveDifficulty.MasterPlus
                    && (int)data.GetEventType() == 0) { continue; }

                // Only Clear counts here; Playable slots are passed over and the scan continues to
                // harder difficulties.
                if ((int)liveDetailDatas[i].status == (int)LiveDefine.eLiveDetailStatus.Clear)
                {
                    retValue = true;
                    break;
                }
            }

            return retValue;
        }

        /// <summary>
        /// 開放判定
        /// </summary>
        /// <param name="liveDataId"></param>
        /// <param name="liveDetailId"></param>
        /// <returns></returns>
        public ObscuredBool GetIsPlayable(int liveDataId, int liveDetailId = 0)
        {
            // With the default liveDetailId of 0, any Playable or Clear slot makes the live count
            // as unlocked; otherwise only the slot whose detail ID matches is tested.
            ObscuredBool retValue = false;

            if (_dictionary.ContainsKey(liveDataId) == false)
            {
                return retValue;
            }

            var data = _dictionary[liveDataId];
            WorkLiveDetailData.LiveDetailData[] liveDetailDatas = data.GetLiveDetailDataList();
            for (int i = 0; i < liveDetailDatas.Length; i++)
            {
                if (liveDetailDatas[i] == null) { continue; }

                // A nonzero liveDetailId that matches no slot leaves the result false.
                if ((int)liveDetailDatas[i].GetId() == liveDetailId || liveDetailId == 0)
                {
                    if ((int)liveDetailDatas[i].status == (int)LiveDefine.eLiveDetailStatus.Playable
                        || (int)liveDetailDatas[i].status == (int)LiveDefine.eLiveDetailStatus.Clear)
                    {
                        retValue = true;
                        break;
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// 開放されていて一番近い難しさを返す
        /// </summary>
        /// <param name="liveDataId"></param>
        /// <param name="liveDifficulty"></param>
        /// <returns></returns>
        public WorkLiveDetailData.LiveDetailData GetAnotherDifficultyData(int liveDataId, int liveDifficulty)
        {
            // Returns null when the live is not cached or no slot at or below the requested
            // difficulty is open.
            WorkLiveDetailData.LiveDetailData retData = null;

            if (_dictionary.ContainsKey(liveDataId) == false)
            {
                return retData;
            }

            var data = _dictionary[liveDataId];
            WorkLiveDetailData.LiveDetailData[] liveDetailDatas = data.GetLiveDetailDataList();
            // Walks downward from the requested slot. The requested difficulty itself wins if it
            // is open, otherwise the nearest easier one does; harder difficulties are never
            // returned.
            for (int i = liveDifficulty - 1; i >= 0; i--)
            {
                if (liveDetailDatas[i] == null) { continue; }

                if ((int)liveDetailDatas[i].status == (int)LiveDefine.eLiveDetailStatus.Playable
                    || (int)liveDetailDatas[i].status == (int)LiveDefine.eLiveDetailStatus.Clear)
                {
                    retData = liveDetailDatas[i];
                    break;
                }
            }

            return retData;
        }

        /// <summary>
        /// ピースで開けられた情報
        /// </summary>
        /// <param name="liveDataId"></param>
        public void SetOpenLiveData(int liveDataId, int bit)
        {
            // Unknown lives are ignored silently; nothing is added to the cache.
            if (_dictionary.ContainsKey(liveDataId) == false)
            {
                return;
            }

            var data = _dictionary[liveDataId];

            // Splits the mask into binary digits, least significant first, so bit j maps to detail
            // slot j. For example, bit = 20 (binary 10100) gives tmp = [0,0,1,0,1], which targets
            // slots 2 and 4. A mask of zero or below leaves tmp all zero and changes nothing.
            int[] tmp = new int[5];
            int count = 0;
            while (bit > 0)
            {
                tmp[count] = bit % 2;
                bit = bit / 2;
                count++;
            }

            WorkLiveDetailData.LiveDetailData[] liveDetailDatas = data.GetLiveDetailDataList();
            for (int j = 0; j < tmp.Length; j++)
            {
                if (tmp[j] == 1 && liveDetailDatas[j] != null)
                {
                    // Only locked slots are promoted to Playable, so a slot already cleared keeps
                    // its Clear status.
                    if ((int)liveDetailDatas[j].status == (int)LiveDefine.eLiveDetailStatus.Lock)
                    {
                        liveDetailDatas[j].status = (int)LiveDefine.eLiveDetailStatus.Playable;
                    }
                }
            }
        }

        /// <summary>
        /// 先ほど開けられた難易度のライブ詳細IDを返却
        /// </summary>
        /// <param name="liveDataId"></param>
        /// <returns></returns>
        public List<ObscuredInt> GetOpenLiveData(int liveDataId, int bit)
        {
            // Returns an empty list, not null, when the live is not cached.
            List<ObscuredInt> result = new List<ObscuredInt>();
            if (_dictionary.ContainsKey(liveDataId) == false)
            {
                return result;
            }

            var data = _dictionary[liveDataId];

            // Uses the same low-bit-first decoding as SetOpenLiveData, so both methods agree on
            // which slots a mask names. For example, bit = 5 (binary 101) yields the detail IDs of
            // slots 0 and 2.
            ObscuredInt[] tmp = new ObscuredInt[5];
            int count = 0;
            while (bit > 0)
            {
                tmp[count] = bit % 2;
                bit = bit / 2;
                count++;
            }

            WorkLiveDetailData.LiveDetailData[] liveDetailDatas = data.GetLiveDetailDataList();
            for (int j = 0; j < tmp.Length; j++)
            {
                // Status is not checked, so the IDs are returned even if SetOpenLiveData has not
                // yet been called with the same mask.
                if ((int)tmp[j] == 1 && liveDetailDatas[j] != null)
                {
                    result.Add(liveDetailDatas[j].GetId());
                }
            }

            return result;
        }

        /// <summary>
        /// MVモードがプレイ可能か
        /// </summary>
        /// <param name="liveDataId"></param>
        /// <returns></returns>
        public ObscuredBool IsPlayableMVMode(int liveDataId)
        {
            // MV mode is available only once the Master difficulty slot is cleared; Playable is
            // not enough.
            if (_dictionary.ContainsKey(liveDataId) == false)
            {
                return false;
            }

            var data = _dictionary[liveDataId];
            if (data.GetLiveDetailData(LiveDefine.eLiveDifficulty.Master) == null) { return false; }
            if ((int)data.GetLiveDetailData(LiveDefine.eLiveDifficulty.Master).status == (int)LiveDefine.eLiveDetailStatus.Clear)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Masterと-までが解放されているか
        /// </summary>
        /// <param name="liveDataId"></param>
        /// <returns></returns>
        public ObscuredBool IsOnlyMasterPlusOpen(int liveDataId)
        {
            // Returns true when none of the first three slots is unlocked: each is either absent
            // or still Lock. The slots from index 3 upward are not examined. An unknown live
            // returns false.
            if (_dictionary.ContainsKey(liveDataId) == false)
            {
                return false;
            }

            var data = _dictionary[liveDataId];
            WorkLiveDetailData.LiveDetailData[] details = data.GetLiveDetailDataList();
            for (int i = 0; i < 3; i++)
            {
                if (details[i] != null && (int)details[i].status != (int)LiveDefine.eLiveDetailStatus.Lock)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// MasterPlusが開けられてるか
        /// </summary>
        /// <param name="liveDataId"></param>
        /// <returns></returns>
        public ObscuredBool IsOpenMasterPlus(int liveDataId)
        {
            // A missing master-plus slot (no chart) and a locked one both yield false.
            if (_dictionary.ContainsKey(liveDataId) == false)
            {
                return false;
            }

            var data = _dictionary[liveDataId];
            WorkLiveDetailData.LiveDetailData masterPlusData = data.GetLiveDetailData(LiveDefine.eLiveDifficulty.MasterPlus);
            if (masterPlusData != null)
            {
                if ((int)masterPlusData.status == (int)LiveDefine.eLiveDetailStatus.Playable
                 || (int)masterPlusData.status == (int)LiveDefine.eLiveDetailStatus.Clear)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// イベントマスター＋を解放する
        /// </summary>
        /// <param name="eventId"></param>
        public void SetTourEventMasterPlus(int eventId)
        {
            // Works on the tour's own LiveData from WorkDataUtil rather than on this cache, so
            // cached entries are not changed by this call.
            var eventData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourData.Get(eventId);
            if (eventData != null)
            {
                // イベント楽曲情報作成
                WorkLiveData.LiveData liveData = WorkDataUtil.GetTourLiveData((int)eventData.eventLiveId);
                if (liveData != null)
                {
                    var detailData = liveData.GetLiveDetailData(LiveDefine.eLiveDifficulty.MasterPlus);
                    // Only a locked master-plus slot is promoted; a Playable or Clear status is
                    // left as is.
                    if ((int)detailData.status == (int)LiveDefine.eLiveDetailStatus.Lock)
                    {
                        detailData.status = (int)LiveDefine.eLiveDetailStatus.Playable;
                    }
                }
            }
        }

        /// <summary>
        /// Holds the master rows for one live and its per-difficulty detail entries. The getters
        /// fall back to defaults (0, empty string, null, or 5 members) when the rows are unset,
        /// which is the state before SetId runs.
        /// </summary>
        public class LiveData
        {
            private MasterLiveData.LiveData _liveData;
            private MasterMusicData.MusicData _musicData;
            private MasterMusicInfo.MusicInfo _musicInfo;
            LiveDefine.eLivePlayableStatus _playableStatus;
            /// <summary>
            /// Fixed at five slots indexed by difficulty - 1. Entries stay null for difficulties
            /// the live does not have.
            /// </summary>
            WorkLiveDetailData.LiveDetailData[] _workLiveDetailDatas = new WorkLiveDetailData.LiveDetailData[5];

            #region Get・Set
            /// <summary>
            /// ライブID
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetId()
            {
                return _liveData != null ? _liveData.id : (ObscuredInt)0;
            }

            /// <summary>
            /// ソート順取得
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetSort()
            {
                return _liveData != null ? _liveData.sort : (ObscuredInt)0;
            }

            /// <summary>
            /// 曲難易度を取得
            /// </summary>
            /// <param name="difficulty"></param>
            /// <returns></returns>
            public ObscuredInt GetDifficulty(LiveDefine.eLiveDifficulty difficulty)
            {
                return _liveData.GetDifficulty(difficulty);
            }

            /// <summary>
            /// サークル数を取得
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetCircleType()
            {
                return _liveData != null ? _liveData.circleType : (ObscuredInt)0;
            }

            /// <summary>
            /// 背景取得
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetLiveBg()
            {
                return _liveData != null ? _liveData.liveBg : (ObscuredInt)0;
            }

            /// <summary>
            /// MCペンライト
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetCyalume()
            {
                return _liveData != null ? _liveData.cyalume : (ObscuredInt)0;
            }

            /// <summary>
            /// 効果音
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetSoundType()
            {
                return _liveData != null ? (int)_liveData.soundType : 0;
            }

            /// <summary>
            /// キャラID取得
            /// </summary>
            /// <returns></returns>
            public ObscuredInt[] GetCharaId()
            {
                return _liveData != null ? _liveData.charaId : null;
            }

            /// <summary>
            /// 使用MC数
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetMemberNumber()
            {
                // The fallback here is 5 rather than the 0 used by the other getters.
                return _liveData != null ? _liveData.memberNumber : (ObscuredInt)5;
            }

            /// <summary>
            /// 種類
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetType()
            {
                return _liveData != null ? _liveData.type : (ObscuredInt)0;
            }

            /// <summary>
            /// 固定種別取得
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetSpType()
            {
                return _liveData != null ? _liveData.spType : (ObscuredInt)0;
            }

            /// <summary>
            /// ジャケットID
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetJacketId()
            {
                return _liveData != null ? _liveData.jacketId : (ObscuredInt)0;
            }

            /// <summary>
            /// 楽曲通知フラグ取得
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetPrpFlag()
            {
                return _liveData != null ? _liveData.prpFlag : (ObscuredInt)0;
            }

            /// <summary>
            /// 開放条件の種別
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetReleaseType()
            {
                return _liveData != null ? _liveData.releaseType : (ObscuredInt)0;
            }

            /// <summary>
            /// イベント種類
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetEventType()
            {
                return _liveData != null ? _liveData.eventType : (ObscuredInt)0;
            }
            #endregion

            /// <summary>
            /// Only stored and returned by this class; no method here reads it to make a decision.
            /// </summary>
            public LiveDefine.eLivePlayableStatus playableStatus
            {
                get { return _playableStatus; }
                set { _playableStatus = value; }
            }

            /// <summary>
            /// 楽曲ID
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetMusicId()
            {
                return _musicData != null ? _musicData.id : (ObscuredInt)0;
            }

            /// <summary>
            /// 楽曲名
            /// </summary>
            /// <returns></returns>
            public ObscuredString GetMusicName()
            {
                // Passes the name through StageUtil.ReplaceDeleteNewLine, while
                // GetMusicNameAdaptLineFeed below uses ReplaceNewLine on the same stored name.
                return _musicData != null ? StageUtil.ReplaceDeleteNewLine((string)_musicData.name) : string.Empty;
            }

            /// <summary>
            /// 楽曲名(改行対応済み)
            /// </summary>
            /// <returns></returns>
            public ObscuredString GetMusicNameAdaptLineFeed()
            {
                return _musicData != null ? StageUtil.ReplaceNewLine((string)_musicData.name) : string.Empty;
            }

            /// <summary>
            /// BPMを取得
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetMusicBpm()
            {
                return _musicData != null ? _musicData.bpm : (ObscuredInt)0;
            }

            /// <summary>
            /// 作曲者を取得
            /// </summary>
            /// <returns></returns>
            public ObscuredString GetMusicComposer()
            {
                return _musicData != null ? _musicData.composer : (ObscuredString)string.Empty;
            }

            /// <summary>
            /// 作詞者を取得
            /// </summary>
            /// <returns></returns>
            public ObscuredString GetMusicLyricist()
            {
                return _musicData != null ? _musicData.lyricist : (ObscuredString)string.Empty;
            }

            /// <summary>
            /// 楽曲頭の音符Tick取得
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetMusicSoundOffset()
            {
                return _musicData != null ? _musicData.soundOffset : (ObscuredInt)0;
            }

            /// <summary>
            /// 楽曲の時間取得
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetMusicSoundLength()
            {
                return _musicData != null ? _musicData.soundLength : (ObscuredInt)0;
            }

            /// <summary>
            /// 曲名ソート順
            /// </summary>
            /// <returns></returns>
            public ObscuredInt GetMusicSongNameSort()
            {
                return _musicData != null ? _musicData.nameSort : (ObscuredInt)0;
            }

            // 曲ごとの説明文
            public ObscuredString GetMusicInfoExplain()
            {
                return _musicInfo != null ? StageUtil.ReplaceNewLine((string)_musicInfo.discription) : string.Empty;
            }

            /// <summary>
            /// 各難易度のデータを返す
            /// </summary>
            /// <returns></returns>
            public WorkLiveDetailData.LiveDetailData[] GetLiveDetailDataList()
            {
                // Returns the live array itself, so callers such as SetOpenLiveData change slot
                // statuses in place.
                return _workLiveDetailDatas;
            }

            /// <summary>
            /// ライブ詳細IDから場所情報を取得
            /// </summary>
            /// <param name="liveDetailId"></param>
            /// <returns></returns>
            public WorkLiveDetailData.LiveDetailData GetLiveDetailData(int liveDetailId)
            {
                // Linear search over all slots with no early exit. If two slots had the same
                // detail ID the later one would be returned, and null is returned when none match.
                WorkLiveDetailData.LiveDetailData retData = null;
                for (int i = 0; i < _workLiveDetailDatas.Length; i++)
                {
                    if (_workLiveDetailDatas[i] == null) { continue; }

                    if ((int)_workLiveDetailDatas[i].GetId() == liveDetailId)
                    {
                        retData = _workLiveDetailDatas[i];
                    }
                }
                return retData;
            }

            /// <summary>
            /// 難易度から場所情報を取得
            /// </summary>
            /// <param name="difficulty"></param>
            /// <returns></returns>
            public WorkLiveDetailData.LiveDetailData GetLiveDetailData(LiveDefine.eLiveDifficulty difficulty)
            {
                // MV has no slot of its own and reads slot 0. Every other difficulty maps to slot
                // difficulty - 1; for example MasterPlus reads slot MasterPlus - 1.
                if (difficulty == LiveDefine.eLiveDifficulty.MV)
                {
                    return _workLiveDetailDatas[0];
                }

                return _workLiveDetailDatas[(int)difficulty - 1];
            }

            /// <summary>
            /// 曲名に改行文字列(\n)が存在するか
            /// </summary>
            public ObscuredBool IsExistLineFeed()
            {
                // The search text is a two-character backslash-n sequence stored in the name, not
                // an actual newline character.
                if (((string)_musicData.name).IndexOf("\\n") >= 0)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// すべての難易度が解放されているか(ピース開放を除く)
            /// </summary>
            public ObscuredBool IsAllDifficultyPlayable()
            {
                // Lives unlocked by member pieces always report false, whatever their slot
                // statuses are.
                if ((int)GetReleaseType() != (int)LiveDefine.eLiveReleaseType.MemberPiece)
                {
                    for (int i = 0; i < _workLiveDetailDatas.Length; i++)
                    {
                        if (_workLiveDetailDatas[i] == null) { continue; }

                        if ((int)_workLiveDetailDatas[i].status == (int)LiveDefine.eLiveDetailStatus.Lock)
                        {
                            return false;
                        }
                    }

                    // Reached when no existing slot is locked, which includes a live whose slots
                    // are all null.
                    return true;
                }

                return false;
            }

            /// <summary>
            /// 楽曲固有データ設定
            /// </summary>
            /// <param name="liveId">ライブTable.ID</param>
            /// <param name="setLiveDetail"></param>
            public void SetId(int liveId, bool setLiveDetail = true, bool tourFlag = false, int tourLiveId = 0)
            {
                // All three master tables are indexed directly, so a missing live or music ID
                // throws from the dictionary indexer. The music and music-info rows are both keyed
                // by the live's musicDataId, which means the live row must be loaded first.
                var liveTable = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;
                _liveData = liveTable.dictionary[liveId];
                var musicTable = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData;
                _musicData = musicTable.dictionary[(int)_liveData.musicDataId];
                var musicInfoTable = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicInfo;
                _musicInfo = musicInfoTable.dictionary[(int)_liveData.musicDataId];

                // With setLiveDetail false only the master rows are bound; the detail slots keep
                // whatever they already held, which is all null for a new LiveData.
                if (!setLiveDetail)
                {
                    return;
                }

                // 各難易度を設定
                ObscuredInt[] diffcultyList = _liveData.GetDifficultyList();
                for (int i = 0; i < diffcultyList.Length; i++)
                {
                    if ((int)diffcultyList[i] == 0)
                    {
                        continue;
                    }

                    int liveDetailId = (int)diffcultyList[i];

                    // Tour lives get private detail objects that are not registered in
                    // WorkDataManager. This keeps their status separate from the player's normal
                    // progress.
                    if (tourFlag)
                    {
                        // イベントの場合は常に新規作成
                        _workLiveDetailDatas[i] = new WorkLiveDetailData.LiveDetailData();
                        _workLiveDetailDatas[i].SetId(liveDetailId);
                        _workLiveDetailDatas[i].status = (int)LiveDefine.eLiveDetailStatus.Lock;

                        // In a tour, every slot except master plus becomes Playable at once.
                        // Master plus is also Playable when liveId differs from tourLiveId,
                        // because that case falls through to the else branch.
                        if (i == (int)LiveDefine.eLiveDifficulty.MasterPlus - 1 && liveId == tourLiveId)
                        {
                            // マスター＋の場合でイベントに設定されているLIVEデータIDと同じであれば、エリアの開放状態で扱いを変える
                            var userData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
                            // The event comes from the current tour user data, not from a
                            // parameter. If that event or its master-plus release area is not
                            // found, the slot stays locked.
                            var tourData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourData.Get((int)userData.eventId);
                            if (tourData != null)
                            {
                                var work = SingletonMonoBehaviour<WorkDataManager>.instance.tourAreaData;
                                if (work.dictionary.ContainsKey((int)tourData.releaseAreaIdMasterPlus))
                                {
                                    // エリアごとの状態を更新
                                    work.UpdateStatus();
                                    // マスター＋へ特別な感じで開放されたエリアであるか
                                    WorkTourAreaData.TourAreaData workArea = work.dictionary[(int)tourData.releaseAreaIdMasterPlus];
                                    if (workArea.status == WorkTourAreaData.eStatus.Open)
                                    {
                                        _workLiveDetailDatas[i].status = (int)LiveDefine.eLiveDetailStatus.Playable;
                                    }
                                }
                            }
                        }
                        else
                        {
                            _workLiveDetailDatas[i].status = (int)LiveDefine.eLiveDetailStatus.Playable;
                        }
                    }
                    else
                    {
                        // Non-tour slots reuse the shared detail object when one exists. Otherwise
                        // the object returned by AddLiveDetailData is stored, so later lookups of
                        // the same ID from either side reach the same instance.
                        if (SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.ContainsKey(liveDetailId))
                        {
                            _workLiveDetailDatas[i] = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[liveDetailId];
                        }
                        else
                        {
                            _workLiveDetailDatas[i] = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.AddLiveDetailData(liveDetailId);
                        }
                    }
                }
            }

            /// <summary>
            /// 楽曲の公開種別
            /// </summary>
            public static class ReleaseType
            {
                /// <summary>
                /// Alias of the Release member of eLiveReleaseType, for code that compares release
                /// types as plain ints.
                /// </summary>
                public const int OPEN = (int)LiveDefine.eLiveReleaseType.Release;
                public const int EVENT = 6;	// value not shown by the code
            }
        }

        /// <summary>
        /// 楽曲のイベント種別
        /// </summary>
        public static class EventType
        {
            /// <summary>
            /// Zero is the event type GetIsClear treats as non-event, the case in which a
            /// master-plus clear is ignored.
            /// </summary>
            public const int None = 0;
            public const int One = 1;	// value not shown by the code
        }

        /// <summary>
        /// 楽曲のSP種別
        /// </summary>
        public static class SpType
        {
            /// <summary>
            /// Default special type for lives with no fixed special arrangement.
            /// </summary>
            public const int None = 0;	// LiveDefine.eLiveDataSpType.Normal
        }
    }
}
