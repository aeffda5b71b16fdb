/*
 * Tracks the player's story progress. StoryDetailData wraps one master story record together with
 * its status, StoryCategoryData wraps one category record, and WorkStoryData keeps both in
 * dictionaries alongside several indexes: the main list, a nested idol index, event and extra
 * lists, predecessor links and the NEW list. Stories come in through AddStoryDetailData, OpenStory
 * or VisibleStory. Each of these builds a StoryDetailData, registers its category, files the id by
 * category type, and adds the successor as VISIBLE when the story is already open or finished.
 * Reading StoryDetailData.status re-checks open conditions, start date, predecessor state and
 * event period, so a read may promote or demote the story and change the NEW list. Nested objects
 * reach the collection through SingletonMonoBehaviour<WorkDataManager>.instance.storyData, so
 * those paths assume this instance is the one WorkDataManager holds.
 */
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
namespace Stage
{
    /// <summary>
    /// Holds every story the player has seen or unlocked, keyed by story detail id, plus category
    /// wrappers and derived id indexes. The list getters resolve indexed ids through
    /// _dictionaryDetail with its indexer, so an id must be present there before it is placed in
    /// any index.
    /// </summary>
    public class WorkStoryData
    {
        #region StoryCategoryData
        /// <summary>
        /// Pairs a category id with its master record; it is built once per id by
        /// AddStryCategoryData and offers only read access afterwards.
        /// </summary>
        public class StoryCategoryData
        {
            private int _id;
            public int id { get { return _id; } }

            /// <summary>
            /// Stays null when the master category table has no record for the id;
            /// AddStryCategoryData and AddStoryDetailData dereference data without a check, so a
            /// missing category shows up there as a NullReferenceException.
            /// </summary>
            private MasterStoryCategory.StoryCategory _masterStoryCategory;
            public MasterStoryCategory.StoryCategory data { get { return _masterStoryCategory; } }

            /// <summary>
            /// Resolves the master category through MasterDataManager once, at construction; the
            /// record is not looked up again later.
            /// </summary>
            public StoryCategoryData(int id)
            {
                _id = id;

                // マスターデータ取得
                MasterStoryCategory masterStoryCategory = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryCategory;

                // Get is called twice, once to test and once to store, and the field is assigned
                // only when the lookup succeeds.
                if (masterStoryCategory.Get(id) != null)
                {
                    _masterStoryCategory = masterStoryCategory.Get(id);
                }
            }
        }
        #endregion //StoryCategoryData

        #region StoryDetailData

        /// <summary>
        /// Wraps one master story detail record with the player's status for it. It decides from
        /// user level, cleared lives, album cards, character fans, event points, start dates and
        /// predecessor stories whether that status should move.
        /// </summary>
        public class StoryDetailData
        {
            /// <summary>
            /// The flags are distinct powers of two, so OR-ing and adding them give the same total.
            /// CheckOpen needs all six set (0x3F), while CheckGuideCondition and GetGuideCondition
            /// only use Level and Live.
            /// </summary>
            public enum OpenCheckBit
            {
                Level = 0x01,
                Live = 0x02,
                CardID = 0x04,
                Chara = 0x08,
                Fan = 0x10,
                Event = 0x20,
            };

            private int _id;
            public int id { get { return _id; } }

            /// <summary>
            /// Null when the master detail table lacks the id. Status evaluation, CheckOpen and
            /// most other members read it without a null check, which is why AddStoryDetailData
            /// verifies the master record before construction.
            /// </summary>
            private MasterStoryDetail.StoryDetail _masterStoryDetail;
            public MasterStoryDetail.StoryDetail data { get { return _masterStoryDetail; } }

            /// <summary>
            /// Raw stored status. The status getter never changes a FINISH value, and every
            /// assignment of OPEN goes through ReleaseStory.
            /// </summary>
            private StoryDefine.STATUS _status;
            /// <summary>
            /// Reading this property re-evaluates the stored status and may rewrite it before
            /// returning. Each read can therefore open, close or invalidate the story and add or
            /// remove its NEW mark, and two reads can return different values if the underlying
            /// conditions changed in between.
            /// </summary>
            public StoryDefine.STATUS status
            {
                get
                {
                    // FINISH has no case here, so a finished story keeps its status on every read.
                    switch (_status)
                    {
                        // A VISIBLE story whose conditions are all met opens once its start date
                        // has passed. With conditions met but a future start date it is pushed
                        // back to NONE, and the NONE case opens it on a later read once the date
                        // arrives.
                        case StoryDefine.STATUS.VISIBLE:
                            if (CheckOpen()) // 解放できる
                            {
                                if (CheckStartDate())
                                {
                                    ReleaseStory();
                                }
                                else
                                {
                                    this.ForceCloseStatus();
                                }
                            }
                            else
                            {
                                // Conditions not met: the story may still be closed or invalidated
                                // by the predecessor and event rules.
                                CheckEventStoryVisible();
                            }
                            break;

                        // NONE goes straight to OPEN when both the conditions and the start date
                        // allow, skipping VISIBLE; this path runs no predecessor or event check.
                        case StoryDefine.STATUS.NONE:
                            if (CheckOpen() && CheckStartDate())
                            {
                                ReleaseStory();
                            }
                            break;

                        // Opened or invalidated stories are only re-checked against the
                        // predecessor and event rules. These can drop them back to NONE or, for
                        // epilogues, move them either way.
                        case StoryDefine.STATUS.OPEN:
                        case StoryDefine.STATUS.INVALID:
                            CheckEventStoryVisible();
                            break;
                    }

                    return _status;
                }
            }

            /// <summary>
            /// Looks up the master record and, as a side effect, registers its category in the
            /// WorkDataManager's story data. Constructing a detail with a valid master record
            /// therefore makes sure a StoryCategoryData exists for its category.
            /// </summary>
            public StoryDetailData(int id, StoryDefine.STATUS status)
            {
                _id = id;
                // The status is stored as given, without evaluating conditions; AddStoryDetailData
                // applies the start-date rule afterwards.
                _status = status;

                //マスターデータ取得
                MasterStoryDetail masterStoryDetailHKManager = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;

                if (masterStoryDetailHKManager.Get(id) != null)
                {
                    _masterStoryDetail = masterStoryDetailHKManager.Get(id);
                }

                //カテゴリーID追加
                if (_masterStoryDetail != null)
                {
                    int categoryId = _masterStoryDetail.categoryId;

                    //Work管理
                    WorkStoryData workStoryHKManager = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
                    workStoryHKManager.AddStryCategoryData(categoryId);
                }
            }

            /// <summary>
            /// Sets OPEN and marks the id NEW through WorkDataManager's story data.
            /// </summary>
            private void ReleaseStory()
            {
                _status = StoryDefine.STATUS.OPEN;

                WorkStoryData workStoryHKManager = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
                workStoryHKManager.AddNewStoryList(_id);
            }

            /// <summary>
            /// Applies the rules that can hold a story back after its own conditions are judged:
            /// the predecessor chain for MAIN stories, and the event period plus predecessor state
            /// for ATAPON, MEDLEY and TOUR stories. Other detail types are left alone. Exchangeable
            /// stories, as reported by masterStoryExchangeData, skip every closing step.
            /// </summary>
            private void CheckEventStoryVisible()
            {
                WorkStoryData workStoryHKManager = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

                int preStoryDetailId = 0;
                WorkStoryData.StoryDetailData preStoryDetailData = null;
                // _prevOpenDictionary maps a story to the one whose next id it is.
                // AddStoryDetailData adds that entry only after the predecessor is in
                // dictionaryDetail, so the indexer finds it. Reading preStoryDetailData.status
                // below runs the predecessor's own getter first, so a check can cascade back along
                // the chain.
                if (workStoryHKManager._prevOpenDictionary.ContainsKey(_id))
                {
                    preStoryDetailId = workStoryHKManager._prevOpenDictionary[_id];
                    preStoryDetailData = workStoryHKManager.dictionaryDetail[preStoryDetailId];
                }

                bool isExchangable = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData.IsExchangableStory(_id);

                switch (_masterStoryDetail.storyDetailType)
                {
                    // A MAIN story whose predecessor is not FINISH is forced to NONE and loses its
                    // NEW mark, even if it was already OPEN; with no predecessor recorded nothing
                    // changes.
                    case (int)StoryDefine.DETAIL_TYPE.MAIN:
                        if (preStoryDetailData != null)
                        {
                            if (preStoryDetailData.status != StoryDefine.STATUS.FINISH)
                            {
                                if (!isExchangable)
                                {
                                    ForceCloseStatus();
                                    workStoryHKManager.RemoveNewStoryList(_id);
                                }
                            }
                        }
                        break;

                    case (int)StoryDefine.DETAIL_TYPE.ATAPON:
                        {
                            // The type-specific record is fetched with the indexer, so every
                            // ATAPON detail must also exist in masterAtaponStoryDetail.
                            MasterAtaponStoryDetail.AtaponStoryDetail masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponStoryDetail.dictionary[id];

                            switch (masterData.type)
                            {
                                // Epilogues are judged by the event period and the event's
                                // prologue instead of the rules in the default branch.
                                case MasterAtaponStoryDetail.EventStoryType.EPILOGUE:
                                    CheckEpilogueStoryVisible(masterData);
                                    break;

                                default:
                                    {
                                        // A status that compares at or above OPEN ends the check
                                        // here, so opened stories are not closed by the event
                                        // rules below.
                                        if (_status >= StoryDefine.STATUS.OPEN)
                                            return;

                                        int categoryId = (int)_masterStoryDetail.categoryId;
                                        // GetEventIdForCategoryId gives -1 for a category with no
                                        // recorded event; a null OpenEventInfo counts the same as
                                        // an event outside its running periods.
                                        int eventId = (int)workStoryHKManager.GetEventIdForCategoryId(categoryId);
                                        WorkEventData.OpenEventInfo openData = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo(eventId);

                                        if (isExchangable == false)
                                        {
                                            // Outside the First and Second periods, or with no
                                            // event info, a non-exchangeable story returns to
                                            // NONE. This break leaves only the inner switch, so
                                            // the predecessor test below is skipped.
                                            if (openData == null || (openData.period != WorkEventData.EventPeriod.First && openData.period != WorkEventData.EventPeriod.Second))
                                            {
                                                _status = StoryDefine.STATUS.NONE;
                                                workStoryHKManager.RemoveNewStoryList(_id);
                                                break;
                                            }
                                        }

                                        // During the event the story keeps its status only while
                                        // its predecessor is OPEN or FINISH; otherwise it goes
                                        // back to NONE.
                                        if (preStoryDetailData != null)
                                        {
                                            if (isExchangable == false && preStoryDetailData.status != StoryDefine.STATUS.OPEN && preStoryDetailData.status != StoryDefine.STATUS.FINISH)
                                            {
                                                _status = StoryDefine.STATUS.NONE;
                                                workStoryHKManager.RemoveNewStoryList(_id);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        break;

                    // Same rules as ATAPON, using the MEDLEY master table and its own epilogue
                    // helper.
                    case (int)StoryDefine.DETAIL_TYPE.MEDLEY:
                        {
                            MasterMedleyStoryDetail.MedleyStoryDetail masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyStoryDetail.dictionary[id];

                            switch (masterData.type)
                            {
                                case MasterMedleyStoryDetail.EventStoryType.EPILOGUE:
                                    CheckEpilogueStoryVisibleMedley(masterData);
                                    break;

                                default:
                                    {
                                        if (_status >= StoryDefine.STATUS.OPEN)
                                            return;

                                        int categoryId = (int)_masterStoryDetail.categoryId;
                                        int eventId = (int)workStoryHKManager.GetEventIdForCategoryId(categoryId);
                                        WorkEventData.OpenEventInfo openData = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo(eventId);

                                        if (isExchangable == false)
                                        {
                                            if (openData == null || (openData.period != WorkEventData.EventPeriod.First && openData.period != WorkEventData.EventPeriod.Second))
                                            {
                                                _status = StoryDefine.STATUS.NONE;
                                                workStoryHKManager.RemoveNewStoryList(_id);
                                                break;
                                            }
                                        }

                                        if (preStoryDetailData != null)
                                        {
                                            if (isExchangable == false && preStoryDetailData.status != StoryDefine.STATUS.OPEN && preStoryDetailData.status != StoryDefine.STATUS.FINISH)
                                            {
                                                _status = StoryDefine.STATUS.NONE;
                                                workStoryHKManager.RemoveNewStoryList(_id);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        break;

                    // Same rules again with the TOUR table; the epilogue helper is passed the
                    // event id taken from the record instead of the record itself.
                    case (int)StoryDefine.DETAIL_TYPE.TOUR:
                        {
                            MasterTourStoryDetail.TourStoryDetail masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourStoryDetail.dictionary[id];

                            switch (masterData.type)
                            {
                                case MasterTourStoryDetail.EventStoryType.EPILOGUE:
                                    CheckEpilogueStoryVisibleEvent((int)masterData.eventId);
                                    break;

                                default:
                                    {
                                        if (_status >= StoryDefine.STATUS.OPEN)
                                            return;

                                        int categoryId = (int)_masterStoryDetail.categoryId;
                                        int eventId = (int)workStoryHKManager.GetEventIdForCategoryId(categoryId);
                                        WorkEventData.OpenEventInfo openData = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo(eventId);

                                        if (isExchangable == false)
                                        {
                                            if (openData == null || (openData.period != WorkEventData.EventPeriod.First && openData.period != WorkEventData.EventPeriod.Second))
                                            {
                                                _status = StoryDefine.STATUS.NONE;
                                                workStoryHKManager.RemoveNewStoryList(_id);
                                                break;
                                            }
                                        }

                                        if (preStoryDetailData != null)
                                        {
                                            if (isExchangable == false && preStoryDetailData.status != StoryDefine.STATUS.OPEN && preStoryDetailData.status != StoryDefine.STATUS.FINISH)
                                            {
                                                _status = StoryDefine.STATUS.NONE;
                                                workStoryHKManager.RemoveNewStoryList(_id);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }

            /// <summary>
            /// Decides an epilogue's status from the event state. While the event info shows a
            /// period other than None or Result, a non-exchangeable epilogue becomes INVALID. With
            /// no event info, or in None or Result, the pentultimateStory delegate decides.
            /// </summary>
            private void CheckEpilogueStoryVisible(MasterAtaponStoryDetail.AtaponStoryDetail ataponStoryDetail)
            {
                int eventID = (int)ataponStoryDetail.eventId;
                WorkEventData.OpenEventInfo openData = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo(eventID);
                bool isExchangable = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData.IsExchangableStory(_id);
                WorkStoryData workStoryHKManager = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
                // The delegate keeps the current status when StageUtil.IsPrologueItemOpen is true
                // for the event. It force-opens the epilogue once the event's prologue is at least
                // OPEN, and otherwise closes it to NONE unless it is exchangeable.
                System.Action pentultimateStory = () =>
                {
                    if (StageUtil.IsPrologueItemOpen(eventID))
                    {
                        return;
                    }
                    // checkOpen true lets the prologue count as soon as it is OPEN, not only when
                    // it is FINISH. OpenStatus(true) then releases this epilogue regardless of
                    // CheckOpen and adds its successor as VISIBLE.
                    if (workStoryHKManager.IsEventPrologueFinish(eventID, true))
                    {
                        OpenStatus(true);
                        return;
                    }
                    if (isExchangable == false)
                    {
                        _status = StoryDefine.STATUS.NONE;
                        workStoryHKManager.RemoveNewStoryList(_id);
                    }
                };

                if (openData != null)
                {
                    switch (openData.period)
                    {
                        case WorkEventData.EventPeriod.None:
                        case WorkEventData.EventPeriod.Result:
                            pentultimateStory();
                            break;

                        // Any other period, including First and Second, marks a non-exchangeable
                        // epilogue INVALID, which the event and extra list getters filter out.
                        default:
                            if (isExchangable == false)
                            {
                                _status = StoryDefine.STATUS.INVALID;
                                workStoryHKManager.RemoveNewStoryList(_id);
                            }
                            break;
                    }
                }
                else
                {
                    pentultimateStory();
                }
            }

            /// <summary>
            /// Same decision as CheckEpilogueStoryVisible, with the event id taken from the MEDLEY
            /// master record.
            /// </summary>
            private void CheckEpilogueStoryVisibleMedley(MasterMedleyStoryDetail.MedleyStoryDetail medleyStoryDetail)
            {
                int eventID = (int)medleyStoryDetail.eventId;
                WorkEventData.OpenEventInfo openData = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo(eventID);
                bool isExchangable = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData.IsExchangableStory(_id);
                WorkStoryData workStoryHKManager = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
                System.Action pentultimateStory = () =>
                {
                    if (StageUtil.IsPrologueItemOpen(eventID))
                    {
                        return;
                    }
                    if (workStoryHKManager.IsEventPrologueFinish(eventID, true))
                    {
                        OpenStatus(true);
                        return;
                    }
                    if (isExchangable == false)
                    {
                        _status = StoryDefine.STATUS.NONE;
                        workStoryHKManager.RemoveNewStoryList(_id);
                    }
                };

                if (openData != null)
                {
                    switch (openData.period)
                    {
                        case WorkEventData.EventPeriod.None:
                        case WorkEventData.EventPeriod.Result:
                            pentultimateStory();
                            break;

                        default:
                            if (isExchangable == false)
                            {
                                _status = StoryDefine.STATUS.INVALID;
                                workStoryHKManager.RemoveNewStoryList(_id);
                            }
                            break;
                    }
                }
                else
                {
                    pentultimateStory();
                }
            }

            /// <summary>
            /// Same decision again for TOUR epilogues, with the event id passed in directly.
            /// </summary>
            private void CheckEpilogueStoryVisibleEvent(int eventID)
            {
                WorkEventData.OpenEventInfo openData = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo(eventID);
                bool isExchangable = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData.IsExchangableStory(_id);
                WorkStoryData workStoryHKManager = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
                System.Action pentultimateStory = () =>
                {
                    if (StageUtil.IsPrologueItemOpen(eventID))
                    {
                        return;
                    }
                    if (workStoryHKManager.IsEventPrologueFinish(eventID, true))
                    {
                        OpenStatus(true);
                        return;
                    }
                    if (isExchangable == false)
                    {
                        _status = StoryDefine.STATUS.NONE;
                        workStoryHKManager.RemoveNewStoryList(_id);
                    }
                };

                if (openData != null)
                {
                    switch (openData.period)
                    {
                        case WorkEventData.EventPeriod.None:
                        case WorkEventData.EventPeriod.Result:
                            pentultimateStory();
                            break;

                        default:
                            if (isExchangable == false)
                            {
                                _status = StoryDefine.STATUS.INVALID;
                                workStoryHKManager.RemoveNewStoryList(_id);
                            }
                            break;
                    }
                }
                else
                {
                    pentultimateStory();
                }
            }

            /// <summary>
            /// Returns the OpenCheckBit flags for requirements the player already meets, counting
            /// only requirements that exist. Example: openLevel 10, openLiveId 0 and user level 12
            /// give 0x01; user level 8 gives 0.
            /// </summary>
            public int CheckGuideCondition()
            {
                int guideCondition = 0;
                WorkDataManager workHKManager = SingletonMonoBehaviour<WorkDataManager>.instance;

                int openLevel = _masterStoryDetail.openLevel;
                if (openLevel > 0)
                {
                    int level = workHKManager.userData.userData.level;
                    if (level >= openLevel)
                    {
                        guideCondition |= (int)OpenCheckBit.Level;
                    }
                }

                if (_masterStoryDetail.openLiveId > 0)
                {
                    if (workHKManager.liveData.GetIsClear(_masterStoryDetail.openLiveId, _masterStoryDetail.openLiveDifficulty))
                    {
                        guideCondition |= (int)OpenCheckBit.Live;
                    }
                }

                return guideCondition;
            }

            /// <summary>
            /// Returns the flags for requirements the master record sets at all, regardless of
            /// progress. Comparing it with CheckGuideCondition shows what is still unmet: 0x03
            /// against 0x01 leaves Live outstanding.
            /// </summary>
            public int GetGuideCondition()
            {
                int guideCondition = 0;

                int openLevel = _masterStoryDetail.openLevel;
                if (openLevel > 0)
                {
                    guideCondition |= (int)OpenCheckBit.Level;
                }

                if (_masterStoryDetail.openLiveId > 0)
                {
                    guideCondition |= (int)OpenCheckBit.Live;
                }

                return guideCondition;
            }

            /// <summary>
            /// Returns whether event points allow opening. Stories outside EVENT categories always
            /// pass. For ATAPON, MEDLEY and TOUR details, the player's data for that event type
            /// must exist, its eventId must match the story's event id, and userEventPoint must
            /// reach GetOpenEventPoint. Any other detail type in an event category fails.
            /// </summary>
            private bool CheckEventOpen()
            {
                MasterDataManager masterHKManager = SingletonMonoBehaviour<MasterDataManager>.instance;
                MasterStoryCategory.StoryCategory storyCategory = masterHKManager.masterStoryCategory.Get(_masterStoryDetail.categoryId);
                if (storyCategory.type != MasterStoryCategory.CategoryType.EVENT)
                    return true;

                // Example: with requiredPoint 5000 the story opens at 5000 points but not at 4999;
                // a required value of 0 passes as soon as the event ids match.
                int requiredPoint = GetOpenEventPoint();

                switch ((StoryDefine.DETAIL_TYPE)(int)_masterStoryDetail.storyDetailType)
                {
                    case StoryDefine.DETAIL_TYPE.ATAPON:
                        {
                            WorkAtaponUserData.AtaponUserData workData = null;
                            // Missing work data for the event type counts as not open rather than
                            // throwing.
                            if (SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData != null)
                            {
                                workData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
                            }
                            if (workData == null)
                            {
                                return false;
                            }

                            // A detail absent from the ATAPON table, or tied to a different event
                            // than the one the player's data tracks, cannot open.
                            if (masterHKManager.masterAtaponStoryDetail.dictionary.ContainsKey(_id))
                            {
                                MasterAtaponStoryDetail.AtaponStoryDetail masterData = masterHKManager.masterAtaponStoryDetail.dictionary[_id];
                                int masterEventId = (int)masterData.eventId;
                                int workEventId = (int)workData.eventId;
                                if (masterEventId != workEventId)
                                    return false;
                            }
                            else
                            {
                                return false;
                            }

                            int point = (int)workData.userEventPoint;
                            if (point >= requiredPoint)
                            {
                                return true;
                            }
                            return false;
                        }

                    // Same test against the MEDLEY user data and master table.
                    case StoryDefine.DETAIL_TYPE.MEDLEY:
                        {
                            WorkMedleyUserData.MedleyUserData workData = null;
                            if (SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData != null)
                            {
                                workData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
                            }
                            if (workData == null)
                            {
                                return false;
                            }

                            if (masterHKManager.masterMedleyStoryDetail.dictionary.ContainsKey(_id))
                            {
                                MasterMedleyStoryDetail.MedleyStoryDetail masterData = masterHKManager.masterMedleyStoryDetail.dictionary[_id];
                                int masterEventId = (int)masterData.eventId;
                                int workEventId = (int)workData.eventId;
                                if (masterEventId != workEventId)
                                    return false;
                            }
                            else
                            {
                                return false;
                            }

                            int point = (int)workData.userEventPoint;
                            if (point >= requiredPoint)
                            {
                                return true;
                            }
                            return false;
                        }


                    // Same test against the TOUR user data and master table.
                    case StoryDefine.DETAIL_TYPE.TOUR:
                        {
                            WorkTourUserData.TourUserData workData = null;
                            if (SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData != null)
                            {
                                workData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
                            }
                            if (workData == null)
                            {
                                return false;
                            }

                            if (masterHKManager.masterTourStoryDetail.dictionary.ContainsKey(_id))
                            {
                                MasterTourStoryDetail.TourStoryDetail masterData = masterHKManager.masterTourStoryDetail.dictionary[_id];
                                int masterEventId = (int)masterData.eventId;
                                int workEventId = (int)workData.eventId;
                                if (masterEventId != workEventId)
                                    return false;
                            }
                            else
                            {
                                return false;
                            }

                            int point = (int)workData.userEventPoint; ;
                            if (point >= requiredPoint)
                            {
                                return true;
                            }
                            return false;
                        }

                    default:
                        return false;
                }
            }

            /// <summary>ストーリー開放条件に達しているか</summary>
            public bool CheckOpen()
            {
                // Builds a bitmask where each requirement adds its OpenCheckBit when met, or when
                // the master leaves it unset (zero or negative), then demands all six bits.
                // Example: openLevel 0, openLiveId 5 not cleared, no card, no character and a
                // non-event category give 0x3D (0x3F without 0x02), so the story stays closed.
                int openCondition = 0;

                WorkDataManager workData = SingletonMonoBehaviour<WorkDataManager>.instance;

                // 開放条件をチェックしていく
                openCondition = CheckEventOpen() ? (int)OpenCheckBit.Event : 0;

                // ユーザーレベル
                int openLevel = _masterStoryDetail.openLevel;
                // Only a positive openLevel is a requirement, and the user's level must be at
                // least that value.
                if (openLevel > 0)
                {
                    int level = workData.userData.userData.level;
                    if (level >= openLevel)
                    {
                        openCondition |= (int)OpenCheckBit.Level;
                    }
                }
                else
                {
                    openCondition |= (int)OpenCheckBit.Level;
                }

                //// 特定のライブをクリアしているかチェック
                if (_masterStoryDetail.openLiveId > 0)
                {
                    // GetIsClear is asked about the specific live id and difficulty from the
                    // master record.
                    if (workData.liveData.GetIsClear(_masterStoryDetail.openLiveId, _masterStoryDetail.openLiveDifficulty))
                    {
                        openCondition |= (int)OpenCheckBit.Live;
                    }
                }
                else
                {
                    openCondition |= (int)OpenCheckBit.Live;
                }

                //// 特定のカードを所有しているかチェック
                if (_masterStoryDetail.openCardId > 0)
                {
                    int openCardId = _masterStoryDetail.openCardId;

                    // The album is checked for the card's evolutionId when the master card has
                    // one, otherwise for the card itself. For example, openCardId 100 with
                    // evolutionId 300 needs 300 in albumData, while evolutionId 0 needs 100.
                    var card = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(openCardId);
                    int cardId = card.evolutionId;
                    if (cardId == 0)
                    {
                        cardId = openCardId;
                    }

                    if (workData.albumData.dictionary.ContainsKey(cardId))
                    {
                        openCondition |= (int)OpenCheckBit.CardID;
                    }
                }
                else
                {
                    openCondition |= (int)OpenCheckBit.CardID;
                }

                // キャラクターの親愛度
                if (_masterStoryDetail.openCharaId > 0)
                {
                    int charaId = _masterStoryDetail.openCharaId;

                    // A character the player does not have counts as 0 fans, so for it only a
                    // threshold of 0 or less passes.
                    int fan = 0;
                    if (workData.charaData.dictionary.ContainsKey(charaId))
                    {
                        fan = workData.charaData.dictionary[charaId].fan;
                    }

                    MasterMemorialStoryOpen masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMemorialStoryOpen;

                    // The fan threshold comes from the memorial open table, keyed by the story's
                    // chapter. If the chapter is missing, neither Chara nor Fan is set and the
                    // story cannot open; the two bits are always set together.
                    if (masterData.dictionary.ContainsKey(_masterStoryDetail.chapter))
                    {
                        int openFan = masterData.dictionary[_masterStoryDetail.chapter].openFanNum;
                        if (fan >= openFan)
                        {
                            openCondition |= (int)OpenCheckBit.Chara;
                            openCondition |= (int)OpenCheckBit.Fan;
                        }
                    }


                }
                else
                {
                    openCondition |= (int)OpenCheckBit.Chara;
                    openCondition |= (int)OpenCheckBit.Fan;
                }


                // 0x01+0x08+0x10+0x02+0x04+0x20 = 0x3F; because the flags do not overlap, equality
                // means every requirement passed.
                int endCondition = (int)OpenCheckBit.Level + (int)OpenCheckBit.Chara + (int)OpenCheckBit.Fan + (int)OpenCheckBit.Live + (int)OpenCheckBit.CardID + (int)OpenCheckBit.Event;
                if (openCondition == endCondition)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Returns false only when startDate is non-empty and its converted timestamp lies
            /// after the server time. An empty start date, or one exactly equal to the server time,
            /// counts as started.
            /// </summary>
            public bool CheckStartDate()
            {
                if (string.IsNullOrEmpty(_masterStoryDetail.startDate.ToString()) == false)
                {
                    // startDate is read as a JST time string and converted to a UTC stamp before
                    // it is compared with TimeUtil.GetServerTimeStamp.
                    long startStamp = TimeUtil.ConvertJstTimeStringToUtc(_masterStoryDetail.startDate);
                    long currentStamp = TimeUtil.GetServerTimeStamp();

                    if (startStamp > currentStamp)
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Returns the id of the story that follows this one, or 0 when there is none. The
            /// generic master value serves MAIN and other types; for ATAPON, MEDLEY and TOUR it is
            /// replaced by the type-specific record's nextDetailId, which must exist for the id.
            /// </summary>
            public int GetNextOpenStoryDetailId()
            {
                int nextStoryId = _masterStoryDetail.nextDetailId;

                switch ((StoryDefine.DETAIL_TYPE)(int)_masterStoryDetail.storyDetailType)
                {
                    case StoryDefine.DETAIL_TYPE.ATAPON:
                        {
                            var data = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponStoryDetail.dictionary[_masterStoryDetail.id];
                            nextStoryId = data.nextDetailId;
                        }
                        break;
                    case StoryDefine.DETAIL_TYPE.MEDLEY:
                        {
                            var data = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyStoryDetail.dictionary[_masterStoryDetail.id];
                            nextStoryId = data.nextDetailId;
                        }
                        break;
                    case StoryDefine.DETAIL_TYPE.TOUR:
                        {
                            var data = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourStoryDetail.dictionary[_masterStoryDetail.id];
                            nextStoryId = data.nextDetailId;
                        }
                        break;
                }

                return nextStoryId;
            }

            /// <summary>
            /// Marks the story FINISH when it currently reads as OPEN, or always when forced, then
            /// makes the next story visible and applies rewards. The status read may itself promote
            /// a VISIBLE story to OPEN, so an unforced call can finish a story whose conditions
            /// were met only at that moment.
            /// </summary>
            public void FinishStatus(bool isForce = false)
            {
                if (status == StoryDefine.STATUS.OPEN || isForce)
                {
                    _status = StoryDefine.STATUS.FINISH;

                    int nextId = GetNextOpenStoryDetailId();
                    if (nextId != 0)
                    {
                        var workHKManager = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
                        // VisibleStory adds the successor as VISIBLE if it is unknown, or lifts it
                        // from NONE to VISIBLE; whether it then opens is left to its own status
                        // evaluation.
                        workHKManager.VisibleStory(nextId);
                    }

                    foreach (var reward in _masterStoryDetail.rewardData)
                    {
                        // Only rewards whose Type equals 10 are handled here, each passing its Id
                        // and Value to liveData.SetOpenLiveData. A forced call on an already
                        // finished story runs these steps again.
                        if (reward.Type == 10)
                        {
                            int rewardId = reward.Id;
                            int rewardValue = reward.Value;
                            SingletonMonoBehaviour<WorkDataManager>.instance.liveData.SetOpenLiveData(rewardId, rewardValue);
                        }
                    }
                }
            }

            /// <summary>
            /// Opens the story and adds its successor as VISIBLE, returning true only when this
            /// call moved the status to OPEN. Forced calls release anything but a FINISH story
            /// without checking conditions. Unforced calls rely on the status getter's own
            /// evaluation.
            /// </summary>
            public bool OpenStatus(bool isForce = false)
            {
                WorkStoryData storyData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
                // The successor is added for non-exchangeable stories only, and AddStoryDetailData
                // leaves it unchanged if its status is already VISIBLE or higher.
                System.Action addPreOpenDictionary = () =>
                {
                    if (!SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData.IsExchangableStory(_id))
                    {
                        int nextOpenStoryDetailId = GetNextOpenStoryDetailId();
                        storyData.AddStoryDetailData(nextOpenStoryDetailId, (int)StoryDefine.STATUS.VISIBLE);
                    }
                };

                // The status is captured before the getter runs, so the unforced path can tell
                // whether this read changed it.
                StoryDefine.STATUS nowStatus = _status;
                if (isForce)
                {
                    switch (nowStatus)
                    {
                        case StoryDefine.STATUS.FINISH:
                            return false;
                        default:
                            ReleaseStory();
                            addPreOpenDictionary();
                            return true;
                    }
                }

                StoryDefine.STATUS resultStatus = status;
                // AddNewStoryList skips ids already present, so repeating the NEW mark that
                // ReleaseStory set adds no second entry.
                if (resultStatus == StoryDefine.STATUS.OPEN && nowStatus != resultStatus)
                {
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddNewStoryList(_id);
                    addPreOpenDictionary();
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Lifts NONE to VISIBLE and leaves every other status. Because status is read first, a
            /// NONE story whose conditions now hold is opened by the getter instead of being set to
            /// VISIBLE.
            /// </summary>
            public void VisibleStatus()
            {
                if (status == StoryDefine.STATUS.NONE)
                {
                    _status = StoryDefine.STATUS.VISIBLE;
                }
            }

            /// <summary>
            /// Sets NONE unconditionally, even from FINISH, and leaves the NEW list as it is.
            /// </summary>
            public void ForceCloseStatus()
            {
                _status = StoryDefine.STATUS.NONE;
            }

            /// <summary>
            /// Returns the fan threshold for this story's chapter from the memorial open table, or
            /// 0 when the chapter has no entry; CheckOpen uses the same lookup for the Chara and
            /// Fan bits.
            /// </summary>
            public int GetOpenFanCount()
            {
                MasterMemorialStoryOpen masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMemorialStoryOpen;

                if (masterData.dictionary.ContainsKey(_masterStoryDetail.chapter))
                {
                    int openFan = masterData.dictionary[_masterStoryDetail.chapter].openFanNum;
                    return openFan;
                }

                return 0;
            }

            /// <summary>
            /// Returns the event points needed from the type-specific master record, or 0 for
            /// detail types other than ATAPON, MEDLEY and TOUR.
            /// </summary>
            public int GetOpenEventPoint()
            {
                int requiredPoint = 0;
                switch ((StoryDefine.DETAIL_TYPE)(int)_masterStoryDetail.storyDetailType)
                {
                    case StoryDefine.DETAIL_TYPE.ATAPON:
                        {
                            var masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponStoryDetail.dictionary[_masterStoryDetail.id];
                            requiredPoint = masterData.openEventPoint;
                        }
                        break;

                    case StoryDefine.DETAIL_TYPE.MEDLEY:
                        {
                            var masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyStoryDetail.dictionary[_masterStoryDetail.id];
                            requiredPoint = masterData.openEventPoint;
                        }
                        break;

                    case StoryDefine.DETAIL_TYPE.TOUR:
                        {
                            var masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourStoryDetail.dictionary[_masterStoryDetail.id];
                            requiredPoint = masterData.openEventPoint;
                        }
                        break;
                }

                return requiredPoint;
            }
        }

        #endregion //StoryDetailData

        /// <summary>
        /// Category wrappers keyed by category id, filled only by AddStryCategoryData, which
        /// StoryDetailData's constructor calls.
        /// </summary>
        private Dictionary<int, StoryCategoryData> _dictionaryCategory = new Dictionary<int, StoryCategoryData>();
        public Dictionary<int, StoryCategoryData> dictionaryCategory { get { return _dictionaryCategory; } }

        /// <summary>
        /// Every known story detail keyed by id. The id lists and indexes store ids that are
        /// resolved here with the indexer; DeleteExtraStory removes an extra story from both
        /// together.
        /// </summary>
        private Dictionary<int, StoryDetailData> _dictionaryDetail = new Dictionary<int, StoryDetailData>();
        public Dictionary<int, StoryDetailData> dictionaryDetail { get { return _dictionaryDetail; } }



        // メインストーリリスト
        List<ObscuredInt>  _mainStoryIdList = new List<ObscuredInt>();

        // アイドルストーリー List<語の開始音(あいうえお順)>[syllabaryGroupのエニュメレーションは別で定義する]
        //Dictionary<キャラタイプ, Dictionary<あいうえお順の50音, Dictionary<キャラID, Dictionary<詳細タイプ, List<StoryID>>>>>
        Dictionary<int, Dictionary<StoryDefine.SYLLABARY_GROUP, Dictionary<int, Dictionary<int, List<ObscuredInt> > > > >
            _characterStoryIdDictionary = new Dictionary<int, Dictionary<StoryDefine.SYLLABARY_GROUP, Dictionary<int, Dictionary<int, List<ObscuredInt> > > > >();

        // ストーリーキャラクターIDごとのキャラタイプ
        Dictionary<int, ObscuredInt> _charaTypeDictionary = new Dictionary<int, ObscuredInt>();

        // ストーリーキャラクターの50音グループID
        Dictionary<int, StoryDefine.SYLLABARY_GROUP> _charaSyllabaryGroupDictionary = new Dictionary<int, StoryDefine.SYLLABARY_GROUP>();




        // イベントストーリーリスト
        List<ObscuredInt> _eventStoryIdList = new List<ObscuredInt>();

        //開放されているイベントカテゴリの要素IDリスト

        List<ObscuredInt> _releasedEventCategoryIdList = new List<ObscuredInt>();
        /// <summary>
        /// Event category ids in the order first added, until SortReleasedEventCategoryIdList
        /// reorders them; the property returns the list itself.
        /// </summary>
        public List<ObscuredInt> releasedEventCategoryIdList { get { return _releasedEventCategoryIdList; } }

        // EventCategoryId 中に入ってる StoryDetailID
        Dictionary<int, List<ObscuredInt> > _eventStoryIdDictionary = new Dictionary<int, List<ObscuredInt> >();




        // おまけストーリーリスト
        List<ObscuredInt> _extraStoryIdList = new List<ObscuredInt>();

        // 開放されているおまけカテゴリの要素IDリスト
        List<ObscuredInt> _releasedExtraCategoryIdList = new List<ObscuredInt>();
        /// <summary>
        /// Extra category ids in insertion order; DeleteExtraStory drops a category once its id
        /// list is empty. The property returns the list itself.
        /// </summary>
        public List<ObscuredInt> releasedExtraCategoryIdList { get { return _releasedExtraCategoryIdList; } }

        // ExtraCategoryId 中に入ってる StoryDetailID
        Dictionary<int, List<ObscuredInt> > _extraStoryIdDictionary = new Dictionary<int, List<ObscuredInt> >();



        // 開放している物語の次ストーリID
        // 開放するストーリーだけがここに登録される
        Dictionary<int, ObscuredInt>  _prevOpenDictionary = new Dictionary<int, ObscuredInt>();

        // NEW表記するストーリーID
        List<ObscuredInt>  _newStoryList = new List<ObscuredInt>();
        /// <summary>
        /// Ids currently marked NEW, kept without duplicates as long as entries are added through
        /// AddNewStoryList.
        /// </summary>
        public List<ObscuredInt> newStoryList { get { return _newStoryList; } }

        // EventID >> Event Category IDのコンテナ
        Dictionary<int, ObscuredInt>  _eventStoryCategoryIdDictionary = new Dictionary<int, ObscuredInt>();
        // Event Category IDのコンテナ >> EventID
        Dictionary<int, ObscuredInt>  _eventIdStoryCategoryDictionary = new Dictionary<int, ObscuredInt>();
        /// <summary>
        /// Event ids recorded by AddItemOpenPrologueEventId, kept without duplicates; no other
        /// member of this class reads the list.
        /// </summary>
        public List<int> _itemOpenPrologueEventIdList = new List<int>();

        /// <summary>
        /// Files an idol story under charaType, then the syllabary group of the character's kana
        /// name, then charaId, then detail type, creating each level on first use. Example: a type
        /// 1 character whose kana sorts before た gets its detail type 2 story appended to
        /// [1][AtoSA][charaId][2].
        /// </summary>
        private void AddIdolStoryDictionary(int id, StoryCategoryData category, int detailType)
        {
            int charaType = (int)category.data.charaType;

            if (!_characterStoryIdDictionary.ContainsKey(charaType))
            {
                _characterStoryIdDictionary.Add(charaType, new Dictionary<StoryDefine.SYLLABARY_GROUP, Dictionary<int, Dictionary<int, List<ObscuredInt> > > >());
            }
            var characterIdDictionary = _characterStoryIdDictionary[charaType];

            int charaId = (int)category.data.charaId;
            var masterCharaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData;

            // ふりがなからグループ判定
            MasterCharaData.CharaData charaData = masterCharaData.dictionary[charaId];
            // The character must exist in masterCharaData, since the indexer above throws
            // otherwise.
            StoryDefine.SYLLABARY_GROUP group = CheckSyllabaryGroup(charaData.nameKana);

            if (!characterIdDictionary.ContainsKey(group))
            {
                characterIdDictionary.Add(group, new Dictionary<int, Dictionary<int, List<ObscuredInt> > >());
            }
            var charaIdDictionary = characterIdDictionary[group];

            if (!charaIdDictionary.ContainsKey(charaId))
            {
                charaIdDictionary.Add(charaId, new Dictionary<int, List<ObscuredInt> >());
            }
            var detailTypeDictionary = charaIdDictionary[charaId];

            if (!detailTypeDictionary.ContainsKey(detailType))
            {
                detailTypeDictionary.Add(detailType, new List<ObscuredInt>());
            }

            // Ids are appended without a duplicate check; AddStoryDetailData only gets here for
            // ids not yet in dictionaryDetail.
            detailTypeDictionary[detailType].Add(id);

            // キャラの50音グループ保持
            if (!_charaSyllabaryGroupDictionary.ContainsKey(charaId))
            {
                // The first group seen for a character is kept, and
                // GetReleasedIdolStoryWithCharaId uses this map to find the character's branch.
                _charaSyllabaryGroupDictionary.Add(charaId, group);
            }
        }

        /// <summary>
        /// Appends an event story to the flat list and to its category's list, and records the
        /// category as released once. For ATAPON, MEDLEY and TOUR details it links the master event
        /// id and the category id both ways, keeping only the first link in each direction.
        /// </summary>
        private void AddEventStoryDictionary(int id, StoryCategoryData category, int detailType)
        {
            _eventStoryIdList.Add(id);

            if (!_releasedEventCategoryIdList.Contains(category.id))
            {
                _releasedEventCategoryIdList.Add(category.id);
            }

            if (!_eventStoryIdDictionary.ContainsKey(category.id))
            {
                _eventStoryIdDictionary.Add(category.id, new List<ObscuredInt>());
            }
            var detailTypeList = _eventStoryIdDictionary[category.id];

            detailTypeList.Add(id);

            switch ((StoryDefine.DETAIL_TYPE)detailType)
            {
                case StoryDefine.DETAIL_TYPE.ATAPON:
                    {
                        var masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponStoryDetail;
                        if (masterData.dictionary.ContainsKey(id))
                        {
                            MasterAtaponStoryDetail.AtaponStoryDetail detailData = masterData.dictionary[id];
                            int eventId = (int)detailData.eventId;

                            // EventID取得
                            if (!_eventStoryCategoryIdDictionary.ContainsKey(eventId))
                            {
                                _eventStoryCategoryIdDictionary.Add(eventId, category.id);
                            }

                            if (!_eventIdStoryCategoryDictionary.ContainsKey(category.id))
                            {
                                _eventIdStoryCategoryDictionary.Add(category.id, eventId);
                            }
                        }
                    }
                    break;
                case StoryDefine.DETAIL_TYPE.MEDLEY:
                    {
                        var masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyStoryDetail;
                        if (masterData.dictionary.ContainsKey(id))
                        {
                            MasterMedleyStoryDetail.MedleyStoryDetail detailData = masterData.dictionary[id];
                            int eventId = (int)detailData.eventId;

                            // EventID取得
                            if (!_eventStoryCategoryIdDictionary.ContainsKey(eventId))
                            {
                                _eventStoryCategoryIdDictionary.Add(eventId, category.id);
                            }

                            if (!_eventIdStoryCategoryDictionary.ContainsKey(category.id))
                            {
                                _eventIdStoryCategoryDictionary.Add(category.id, eventId);
                            }
                        }
                    }
                    break;
                case StoryDefine.DETAIL_TYPE.TOUR:
                    {
                        var masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourStoryDetail;
                        if (masterData.dictionary.ContainsKey(id))
                        {
                            MasterTourStoryDetail.TourStoryDetail detailData = masterData.dictionary[id];
                            int eventId = detailData.eventId;
                            // EventID取得
                            if (!_eventStoryCategoryIdDictionary.ContainsKey(eventId))
                            {
                                _eventStoryCategoryIdDictionary.Add(eventId, category.id);
                            }

                            if (!_eventIdStoryCategoryDictionary.ContainsKey(category.id))
                            {
                                _eventIdStoryCategoryDictionary.Add(category.id, eventId);
                            }
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Orders released event categories by master dispOrder ascending, breaking ties by
        /// category id ascending. Example: categories 12 and 10 with dispOrder 3 sort as 10, 12,
        /// and category 7 with dispOrder 1 comes before both.
        /// </summary>
        public void SortReleasedEventCategoryIdList()
        {
            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            _releasedEventCategoryIdList.Sort((ObscuredInt x, ObscuredInt y) =>
            {
                int result = (int)masterDataManager.masterStoryCategory.Get((int)x).dispOrder - (int)masterDataManager.masterStoryCategory.Get((int)y).dispOrder;
                if (result == 0)
                {
                    result = (int)x - (int)y;
                }
                return result;
            });
        }

        /// <summary>
        /// Extra-story counterpart of AddEventStoryDictionary, without the event id links.
        /// </summary>
        private void AddExtraStoryDictionary(int id, StoryCategoryData category, int detailType)
        {
            _extraStoryIdList.Add(id);

            if (!_releasedExtraCategoryIdList.Contains(category.id))
            {
                _releasedExtraCategoryIdList.Add(category.id);
            }

            if (!_extraStoryIdDictionary.ContainsKey(category.id))
            {
                _extraStoryIdDictionary.Add(category.id, new List<ObscuredInt>());
            }
            var detailTypeList = _extraStoryIdDictionary[category.id];

            detailTypeList.Add(id);
        }

        /// <summary>
        /// Creates or upgrades the entry for a story id, returning true only when a new entry was
        /// created. New entries need a master record with isRelease set, are forced to NONE while
        /// the start date is in the future, are filed by category type and register the successor
        /// link. An opened or finished story pulls its successor in as VISIBLE, which can cascade
        /// along the chain.
        /// </summary>
        public ObscuredBool AddStoryDetailData(int id, int status)
        {
            if (_dictionaryDetail.ContainsKey(id))
            {
                // The comparison below reads status through the getter, so it uses a freshly
                // evaluated value. A requested status that is not higher is ignored, and statuses
                // other than VISIBLE, OPEN and FINISH have no transition.
                StoryDetailData storyData = _dictionaryDetail[id];

                // statusが下がっている場合はしない
                if ((int)storyData.status >= status)
                {
                    return false;
                }

                switch ((StoryDefine.STATUS)status)
                {
                    case StoryDefine.STATUS.VISIBLE:
                        storyData.VisibleStatus();
                        RemoveNewStoryList(id);
                        break;

                    // An upgrade to OPEN is forced, so conditions and start date are not checked
                    // again.
                    case StoryDefine.STATUS.OPEN:
                        storyData.OpenStatus(true);
                        AddNewStoryList(id);
                        break;

                    // FINISH is forced as well; FinishStatus also makes the successor visible and
                    // applies Type 10 rewards.
                    case StoryDefine.STATUS.FINISH:
                        storyData.FinishStatus(true);
                        RemoveNewStoryList(id);
                        break;
                }

                // Existing ids return false even after an upgrade; OpenStory reads the result as
                // "a new entry was created".
                return false;
            }


            var masterStoryDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;

            // マスターデータの中身が見つからなかったので処理をしない
            if (masterStoryDetail.Get(id) == null)
            {
                return false;
            }

            // Master records with isRelease false are never stored, so their ids cannot appear in
            // any index.
            MasterStoryDetail.StoryDetail md = masterStoryDetail.Get(id);

            // 公開していない場合 追加しない
            if (!md.isRelease)
            {
                return false;
            }

            // Dictionaryに再保持する
            StoryDetailData detailData = new StoryDetailData(id, (StoryDefine.STATUS)status);
            // A future start date overrides the requested status, even OPEN or FINISH, until a
            // later status read releases the story.
            if (detailData.CheckStartDate() == false)
            {
                detailData.ForceCloseStatus();
            }
            // Add cannot collide here because the existing-id branch returned earlier.
            _dictionaryDetail.Add(id, detailData);

            // カテゴリ別リストに保持
            int categoryId = (int)detailData.data.categoryId;
            // The category was registered by the StoryDetailData constructor through
            // WorkDataManager's storyData; this lookup finds it only when that object is this
            // instance.
            StoryCategoryData category = _dictionaryCategory[categoryId];

            int detailType = (int)detailData.data.storyDetailType;

            // Category types other than MAIN, IDOL, EVENT and EXTRA are stored in dictionaryDetail
            // but placed in no list, so no list getter returns them.
            switch (category.data.type)
            {
                case MasterStoryCategory.CategoryType.MAIN:
                    _mainStoryIdList.Add(id);
                    break;
                case MasterStoryCategory.CategoryType.IDOL:
                    AddIdolStoryDictionary(id, category, detailType);
                    break;
                case MasterStoryCategory.CategoryType.EVENT:
                    AddEventStoryDictionary(id, category, detailType);
                    break;
                case MasterStoryCategory.CategoryType.EXTRA:
                    AddExtraStoryDictionary(id, category, detailType);
                    break;
            }

            int nextId = detailData.GetNextOpenStoryDetailId();

            if (nextId != 0)
            {
                // The successor's predecessor link is stored before status is read below, so the
                // getter's chain check on the successor can find this story. Add throws
                // ArgumentException if two stories name the same successor.
                _prevOpenDictionary.Add(nextId, id);

                // 開放済みの場合は、次のストーリーを表示状態で追加しておく
                if (detailData.status != StoryDefine.STATUS.VISIBLE && detailData.status != StoryDefine.STATUS.NONE)
                {
                    // Goes through WorkDataManager's storyData. Example chain A→B→C: adding A as
                    // FINISH adds B as VISIBLE; if B's conditions hold, reading B's status opens
                    // it, which in turn adds C as VISIBLE.
                    SingletonMonoBehaviour<WorkDataManager>.instance.storyData.AddStoryDetailData(nextId, (int)StoryDefine.STATUS.VISIBLE);
                }

            }

            // This read may see a value changed by the cascade above, since a successor's chain
            // check reads this story's status too.
            if (detailData.status == StoryDefine.STATUS.OPEN)
            {
                AddNewStoryList(detailData.id);
            }

            return true;
        }

        // リストボタン生成用カテゴリデータ取得
        // 追加されていない場合のみ追加する
        public void AddStryCategoryData(int id)
        {
            // Registers a category once; a repeated id returns early. The category's charaId is
            // mapped to its charaType, keeping the first type seen, and the master record must
            // exist because data is dereferenced.
            if (_dictionaryCategory.ContainsKey(id))
            {
                return;
            }

            StoryCategoryData categoryData = new StoryCategoryData(id);
            _dictionaryCategory.Add(id, categoryData);

            int charaId = categoryData.data.charaId;
            if (_charaTypeDictionary.ContainsKey(charaId) == false)
            {
                int charaType = categoryData.data.charaType;
                _charaTypeDictionary.Add(charaId, charaType);
            }

        }

        // 名前を与えて行を返す
        private StoryDefine.SYLLABARY_GROUP CheckSyllabaryGroup(string nameKana)
        {
            // Comparisons use StringComparer.CurrentCulture, so the grouping depends on the
            // culture in effect. Names sorting before た fall in AtoSA.
            if (StringComparer.CurrentCulture.Compare(nameKana, "た") == -1)
            {
                return StoryDefine.SYLLABARY_GROUP.AtoSA;
            }

            // Names from た up to but not including ま fall in TAtoHA; any name reaching this test
            // already sorts after そ.
            if (StringComparer.CurrentCulture.Compare(nameKana, "ま") == -1 && StringComparer.CurrentCulture.Compare(nameKana, "そ") == 1)
            {
                return StoryDefine.SYLLABARY_GROUP.TAtoHA;
            }


            // Names sorting after ま, such as any longer name beginning with ま, fall in MAtoWA; a
            // name equal to ま itself yields None.
            if (StringComparer.CurrentCulture.Compare(nameKana, "ま") == 1)
            {
                return StoryDefine.SYLLABARY_GROUP.MAtoWA;
            }

            return StoryDefine.SYLLABARY_GROUP.None;
        }

        // イベントストーリー詳細IDリスト取得
        private List<ObscuredInt> GetEventStoryList(int categoryId)
        {
            // Returns null, not an empty list, for a category with no event stories;
            // GetReleasedEventStoryDataList passes that null on.
            if (_eventStoryIdDictionary.ContainsKey(categoryId))
            {
                return _eventStoryIdDictionary[categoryId];
            }
            return null;
        }

        // おまけストーリー詳細IDリスト取得
        private List<ObscuredInt> GetExtraStoryList(int categoryId)
        {
            if (_extraStoryIdDictionary.ContainsKey(categoryId))
            {
                return _extraStoryIdDictionary[categoryId];
            }
            return null;
        }

        // 詳細タイプ別IDリスト取得
        private List<ObscuredInt> GetCharacterStoryList(int charaType, StoryDefine.SYLLABARY_GROUP syllabaryGroup, int storyCharaId, int detailType)
        {
            // Indexes straight through all four levels, so a missing charaType, group, character
            // or detail type throws KeyNotFoundException.
            return _characterStoryIdDictionary[charaType][syllabaryGroup][storyCharaId][detailType];
        }

        // キャラIDからIDリスト取得
        private List<ObscuredInt> GetCharacterStoryList(int charaType, StoryDefine.SYLLABARY_GROUP syllabaryGroup, int storyCharaId)
        {
            // Concatenates a character's ids for every detail type in dictionary key order,
            // copying the keys to an array and fetching each type through the four-level overload.
            List<ObscuredInt> list = new List<ObscuredInt>();

            var charaIdDictionary = _characterStoryIdDictionary[charaType][syllabaryGroup][storyCharaId];

            int count = charaIdDictionary.Keys.Count;
            int[] typeArray = new int[count];
            charaIdDictionary.Keys.CopyTo(typeArray, 0);

            for (int i = 0; i < count; i++)
            {
                List<ObscuredInt> typeList = GetCharacterStoryList(charaType, syllabaryGroup, storyCharaId, typeArray[i]);
                list.AddRange(typeList);
            }

            return list;
        }

        // 50音グループIDリスト取得
        private List<ObscuredInt> GetCharacterStoryList(int charaType, StoryDefine.SYLLABARY_GROUP syllabaryGroup)
        {
            // Collects all ids in one syllabary group. For CharaType.ALL it walks every integer
            // from SMILE to COOL inclusive and skips types or groups missing from the index; for a
            // single type, a missing branch gives an empty list instead of an exception.
            List<ObscuredInt> list = new List<ObscuredInt>();

            //合同
            if (charaType == (int)MasterCharaData.CharaType.ALL)
            {
                for (int i = (int)MasterCharaData.CharaType.SMILE; i <= (int)MasterCharaData.CharaType.COOL; i++)
                {
                    // 50音グループIDが存在しなければベースに追加しない
                    if (!_characterStoryIdDictionary.ContainsKey(i) || !_characterStoryIdDictionary[i].ContainsKey(syllabaryGroup))
                    {
                        continue;
                    }

                    var charaIdDictionary = _characterStoryIdDictionary[i][syllabaryGroup];

                    int count = charaIdDictionary.Keys.Count;
                    int[] typeArray = new int[count];
                    charaIdDictionary.Keys.CopyTo(typeArray, 0);

                    for (int j = 0; j < count; j++)
                    {
                        List<ObscuredInt> idList = GetCharacterStoryList(i, syllabaryGroup, typeArray[j]);
                        list.AddRange(idList);
                    }
                }
            }
            //ソロ
            else
            {
                // 50音グループIDが存在しなければベースに追加しない
                if (_characterStoryIdDictionary.ContainsKey(charaType) && _characterStoryIdDictionary[charaType].ContainsKey(syllabaryGroup))
                {
                    var charaIdDictionary = _characterStoryIdDictionary[charaType][syllabaryGroup];

                    int count = charaIdDictionary.Keys.Count;
                    int[] typeArray = new int[count];
                    charaIdDictionary.Keys.CopyTo(typeArray, 0);

                    for (int i = 0; i < count; i++)
                    {
                        List<ObscuredInt> idList = GetCharacterStoryList(charaType, syllabaryGroup, typeArray[i]);
                        list.AddRange(idList);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Same pattern one level up: all groups of one charaType, or of every type from SMILE to
        /// COOL when ALL is passed. Unknown types give an empty list.
        /// </summary>
        private List<ObscuredInt> GetCharacterStoryList(int charaType)
        {
            List<ObscuredInt> list = new List<ObscuredInt>();

            //合同
            if (charaType == (int)MasterCharaData.CharaType.ALL)
            {
                for (int i = (int)MasterCharaData.CharaType.SMILE; i <= (int)MasterCharaData.CharaType.COOL; i++)
                {
                    // 50音グループIDが存在しなければベースに追加しない
                    if (!_characterStoryIdDictionary.ContainsKey(i))
                    {
                        continue;
                    }

                    var syllabaryGroupDictionary = _characterStoryIdDictionary[i];

                    int count = syllabaryGroupDictionary.Keys.Count;
                    StoryDefine.SYLLABARY_GROUP[] syllabaryArray = new StoryDefine.SYLLABARY_GROUP[count];
                    syllabaryGroupDictionary.Keys.CopyTo(syllabaryArray, 0);

                    for (int j = 0; j < count; j++)
                    {
                        List<ObscuredInt> idList = GetCharacterStoryList(i, syllabaryArray[j]);
                        list.AddRange(idList);
                    }
                }
            }
            //ソロ
            else
            {
                // 50音グループIDが存在しなければベースに追加しない
                if (_characterStoryIdDictionary.ContainsKey(charaType))
                {
                    var syllabaryGroupDictionary = _characterStoryIdDictionary[charaType];

                    int count = syllabaryGroupDictionary.Keys.Count;
                    StoryDefine.SYLLABARY_GROUP[] syllabaryArray = new StoryDefine.SYLLABARY_GROUP[count];
                    syllabaryGroupDictionary.Keys.CopyTo(syllabaryArray, 0);

                    for (int i = 0; i < count; i++)
                    {
                        List<ObscuredInt> idList = GetCharacterStoryList(charaType, syllabaryArray[i]);
                        list.AddRange(idList);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Flattens the whole idol index by calling the single-type overload for each charaType key
        /// present.
        /// </summary>
        private List<ObscuredInt> GetCharacterStoryList()
        {
            List<ObscuredInt> list = new List<ObscuredInt>();

            int count = _characterStoryIdDictionary.Keys.Count;
            int[] typeArray = new int[count];
            _characterStoryIdDictionary.Keys.CopyTo(typeArray, 0);

            for (int i = 0; i < count; i++)
            {
                List<ObscuredInt> idList = GetCharacterStoryList(typeArray[i]);
                list.AddRange(idList);
            }

            return list;
        }

        /// <summary>
        /// メインストーリーリスト取得
        /// </summary>
        public List<StoryDetailData> GetReleasedMainStoryDataList()
        {
            // Main stories in any status but NONE, INVALID included, sorted by dispOrder; the
            // filter reads each story's status, which runs the getter's evaluation.
            List<StoryDetailData> list = new List<StoryDetailData>();

            int count = _mainStoryIdList.Count;
            for (int i = 0; i < count; i++)
            {
                StoryDetailData data = _dictionaryDetail[_mainStoryIdList[i]];

                if (data.status != StoryDefine.STATUS.NONE)
                    list.Add(data);
            }

            StoryDetailComparer comparer = new StoryDetailComparer();
            list.Sort(comparer);

            return list;
        }

        /// <summary>
        /// イベントストーリーリスト取得
        /// </summary>
        public List<StoryDetailData> GetReleasedEventStoryDataList()
        {
            // Event stories excluding NONE and INVALID, sorted by dispOrder. Status is read up to
            // twice per story, and each read runs the getter's evaluation.
            List<StoryDetailData> list = new List<StoryDetailData>();

            int count = _eventStoryIdList.Count;
            for (int i = 0; i < count; i++)
            {
                StoryDetailData data = _dictionaryDetail[_eventStoryIdList[i]];

                if (data.status != StoryDefine.STATUS.NONE && data.status != StoryDefine.STATUS.INVALID)
                    list.Add(data);
            }

            StoryDetailComparer comparer = new StoryDetailComparer();
            list.Sort(comparer);

            return list;
        }

        /// <summary>
        /// Returns null for an unknown category, otherwise that category's stories sorted by
        /// dispOrder. checkNone false keeps every status; IsEventPrologueFinish uses this to find a
        /// prologue that is not yet open.
        /// </summary>
        public List<StoryDetailData> GetReleasedEventStoryDataList(int categoryId, bool checkNone = true)
        {
            List<StoryDetailData> list = new List<StoryDetailData>();

            List<ObscuredInt> idList = GetEventStoryList(categoryId);
            if (idList == null)
                return null;

            int count = idList.Count;
            for (int i = 0; i < count; i++)
            {
                StoryDetailData data = _dictionaryDetail[idList[i]];

                if (checkNone)
                {
                    if (data.status != StoryDefine.STATUS.NONE && data.status != StoryDefine.STATUS.INVALID)
                        list.Add(data);
                }
                else
                {
                    list.Add(data);
                }
            }

            StoryDetailComparer comparer = new StoryDetailComparer();
            list.Sort(comparer);

            return list;
        }

        /// <summary>
        /// Counts a category's master stories that are released and past their start date, and
        /// among them those the player has at OPEN or FINISH. It returns (opened, openable), or
        /// (-1, -1) when the master returns no list. Example: 5 master stories, 4 released and
        /// started, 2 of those opened or finished, give (2, 4).
        /// </summary>
        public KeyValuePair<int, int> GetOpenedEventStoryCountByCategory(int categoryId)
        {
            var masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
            List<MasterStoryDetail.StoryDetail> detailDataList = masterData.GetListWithCategoryIdOrderByDispOrderAsc(categoryId);
            if (detailDataList == null)
            {
                return new KeyValuePair<int, int>(-1, -1);
            }

            int count = detailDataList.Count;
            // 開放ストーリー数
            int openCount = 0;
            // 開放数
            int releaseCount = 0;

            for (int i = 0; i < count; i++)
            {
                var detailData = detailDataList[i];
                StoryDetailData releaseData = null;
                if (_dictionaryDetail.ContainsKey(detailData.id))
                {
                    releaseData = _dictionaryDetail[detailData.id];
                }

                if (detailData.isRelease && CheckMasterStartDate(detailData))
                {
                    openCount++;

                    // Stories missing from dictionaryDetail count only toward the openable total.
                    if (releaseData != null)
                    {
                        if (releaseData.status == StoryDefine.STATUS.OPEN || releaseData.status == StoryDefine.STATUS.FINISH)
                        {
                            releaseCount++;
                        }
                    }
                }
            }

            return new KeyValuePair<int, int>(releaseCount, openCount);
        }

        /// <summary>
        /// Start-date test on a raw master record, using the same rule as
        /// StoryDetailData.CheckStartDate, so stories without a StoryDetailData can still be
        /// counted.
        /// </summary>
        private bool CheckMasterStartDate(MasterStoryDetail.StoryDetail detailData)
        {
            if (string.IsNullOrEmpty(detailData.startDate.ToString()) == false)
            {
                var startStamp = TimeUtil.ConvertJstTimeStringToUtc(detailData.startDate);
                var currentStamp = TimeUtil.GetServerTimeStamp();

                if (startStamp > currentStamp)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// おまけストーリーリスト取得
        /// </summary>
        public List<StoryDetailData> GetReleasedExtraStoryDataList()
        {
            // Extra stories excluding NONE and INVALID, sorted by dispOrder; each status read runs
            // the getter's evaluation.
            List<StoryDetailData> list = new List<StoryDetailData>();

            int count = _extraStoryIdList.Count;
            for (int i = 0; i < count; i++)
            {
                StoryDetailData data = _dictionaryDetail[_extraStoryIdList[i]];

                if (data.status != StoryDefine.STATUS.NONE && data.status != StoryDefine.STATUS.INVALID)
                    list.Add(data);
            }

            StoryDetailComparer comparer = new StoryDetailComparer();
            list.Sort(comparer);

            return list;
        }

        /// <summary>
        /// Extra counterpart of the event category overload: null for an unknown category, and
        /// checkNone false keeps every status.
        /// </summary>
        public List<StoryDetailData> GetReleasedExtraStoryDataList(int categoryId, bool checkNone = true)
        {
            List<StoryDetailData> list = new List<StoryDetailData>();

            List<ObscuredInt> idList = GetExtraStoryList(categoryId);
            if (idList == null)
                return null;

            int count = idList.Count;
            for (int i = 0; i < count; i++)
            {
                StoryDetailData data = _dictionaryDetail[idList[i]];

                if (checkNone)
                {
                    if (data.status != StoryDefine.STATUS.NONE && data.status != StoryDefine.STATUS.INVALID)
                        list.Add(data);
                }
                else
                {
                    list.Add(data);
                }
            }

            StoryDetailComparer comparer = new StoryDetailComparer();
            list.Sort(comparer);

            return list;
        }

        /// <summary>
        /// アイドルストーリーリスト取得
        /// </summary>
        public List<StoryDetailData> GetReleasedIdolStoryDataList()
        {
            // Returns every indexed idol story with no status or start-date filter and no sorting,
            // in the order the nested dictionaries enumerate.
            List<StoryDetailData> list = new List<StoryDetailData>();

            List<ObscuredInt> idList = GetCharacterStoryList();

            int count = idList.Count;

            for (int i = 0; i < count; i++)
            {
                StoryDetailData data = _dictionaryDetail[idList[i]];

                list.Add(data);
            }

            return list;
        }

        /// <summary>
        /// Idol stories of one charaType, or of all types for CharaType.ALL, keeping those past
        /// their start date and sorting by dispOrder; status is not consulted.
        /// </summary>
        public List<StoryDetailData> GetReleasedIdolTypeStoryDataList(int type)
        {
            List<StoryDetailData> list = new List<StoryDetailData>();

            List<ObscuredInt> idList = GetCharacterStoryList(type);

            int count = idList.Count;
            for (int i = 0; i < count; i++)
            {
                StoryDetailData data = _dictionaryDetail[idList[i]];

                if (data.CheckStartDate())
                {
                    list.Add(data);
                }
            }

            StoryDetailComparer comparer = new StoryDetailComparer();
            list.Sort(comparer);

            return list;
        }

        /// <summary>
        /// Same as the type filter, narrowed further to one syllabary group.
        /// </summary>
        public List<StoryDetailData> GetReleasedIdolTypeSyllabaryGroupStoryDataList(int type, StoryDefine.SYLLABARY_GROUP syllabaryGroup)
        {
            List<StoryDetailData> list = new List<StoryDetailData>();

            List<ObscuredInt> idList = GetCharacterStoryList(type, syllabaryGroup);

            int count = idList.Count;
            for (int i = 0; i < count; i++)
            {
                StoryDetailData data = _dictionaryDetail[idList[i]];

                if (data.CheckStartDate())
                {
                    list.Add(data);
                }
            }

            StoryDetailComparer comparer = new StoryDetailComparer();
            list.Sort(comparer);

            return list;
        }

        /// <summary>
        /// Returns the charaType first recorded for the character by AddStryCategoryData, or 0 when
        /// none is recorded.
        /// </summary>
        public int GetCharaType(int charaId)
        {
            if (_charaTypeDictionary.ContainsKey(charaId))
            {
                return _charaTypeDictionary[charaId];
            }

            return 0;
        }

        // charaIdからリリースしているストーリーを取得
        public List<StoryDetailData> GetReleasedIdolStoryWithCharaId(int charaId, int storyType = 0)
        {
            // charaType comes from the category map, while the syllabary group uses the indexer,
            // so the character must already have an idol story filed or KeyNotFoundException is
            // thrown.
            int charaType = GetCharaType(charaId);

            List<StoryDetailData> list = new List<StoryDetailData>();

            List<ObscuredInt> idList;
            StoryDefine.SYLLABARY_GROUP nameGroup = _charaSyllabaryGroupDictionary[charaId];

            // storyType 0 selects all detail types; any other value selects that one type and
            // throws if the character has no story of it.
            if (storyType == 0)
            {
                idList = GetCharacterStoryList(charaType, nameGroup, charaId);
            }
            else
            {
                idList = GetCharacterStoryList(charaType, nameGroup, charaId, storyType);
            }


            int count = idList.Count;
            for (int i = 0; i < count; i++)
            {
                StoryDetailData data = _dictionaryDetail[idList[i]];

                if (data.CheckStartDate())
                {
                    list.Add(data);
                }
            }

            StoryDetailComparer comparer = new StoryDetailComparer();
            list.Sort(comparer);

            return list;
        }

        /// <summary>
        /// Orders by master dispOrder ascending and puts nulls last; List.Sort is not stable, so
        /// stories with equal dispOrder may come back in any order.
        /// </summary>
        private class StoryDetailComparer : IComparer<StoryDetailData>
        {
            public int Compare(StoryDetailData x, StoryDetailData y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                if (x == null)
                {
                    return 1;
                }
                if (y == null)
                {
                    return -1;
                }

                return ((int)x.data.dispOrder).CompareTo((int)y.data.dispOrder);
            }
        }

        /// <summary>
        /// ストーリー完了
        /// </summary>
        public void FinishStory(int id, bool isForce = false)
        {
            // Unknown ids are ignored. The NEW mark is removed even when FinishStatus leaves the
            // status unchanged, as for an unforced call on a VISIBLE story whose conditions are
            // unmet.
            if (_dictionaryDetail.ContainsKey(id))
            {
                StoryDetailData detailData = _dictionaryDetail[id];

                detailData.FinishStatus(isForce);
                RemoveNewStoryList(id);
            }

        }

        // NEWタグリスト削除
        public void RemoveNewStoryList(int id)
        {
            // Removes one occurrence; AddNewStoryList keeps the list free of duplicates.
            if (_newStoryList.Contains(id))
                _newStoryList.Remove(id);
        }

        // 最前パートを完了したときに押されるストーリーに表示状態を与える
        public bool OpenStory(int id)
        {
            // Tries to make a story visible or open, returning true only when it ends up newly
            // OPEN. Exchangeable stories bypass the predecessor test and are force-opened if
            // already known. For other stories with a recorded predecessor, that predecessor must
            // be in dictionaryDetail, and if it is a MAIN detail it must be FINISH; otherwise the
            // method returns false.
            bool isExchangable = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryExchangeData.IsExchangableStory(id);

            // 前のストーリーを見ているか
            if (_prevOpenDictionary.ContainsKey(id) && !isExchangable)
            {
                // 参照前ストーリーのIDからマスターデータを参照
                int prevStoryId = _prevOpenDictionary[id];
                // Reading prevDetailData.status runs its getter, so the predecessor is
                // re-evaluated before its state is tested; predecessors of non-MAIN detail types
                // only need to exist.
                if (_dictionaryDetail.ContainsKey(prevStoryId))
                {
                    StoryDetailData prevDetailData = _dictionaryDetail[prevStoryId];

                    // ステータスを確認
                    StoryDefine.STATUS status = prevDetailData.status;

                    // メインストーリーだったら前のストーリーの完了を確認
                    if (prevDetailData.data.storyDetailType == (int)StoryDefine.DETAIL_TYPE.MAIN)
                    {
                        // 何もしていなかったらストーリーは解放されない
                        if (status != StoryDefine.STATUS.FINISH)
                        {
                            return false;
                        }
                    }

                }
                else
                {
                    return false;
                }
            }

            if (_dictionaryDetail.ContainsKey(id))
            {
                StoryDetailData data = _dictionaryDetail[id];
                // Known stories go through OpenStatus; an unforced call returns true only if the
                // getter moves the story to OPEN during this call.
                if (isExchangable)
                {
                    return data.OpenStatus(true);
                }
                else
                {
                    return data.OpenStatus(false);
                }
            }

            // Unknown stories are added as VISIBLE, and the status read below opens them at once
            // when conditions and start date allow. False comes back when AddStoryDetailData
            // refused the id.
            bool isExists = AddStoryDetailData(id, (int)StoryDefine.STATUS.VISIBLE);

            if (isExists && _dictionaryDetail[id].status == StoryDefine.STATUS.OPEN)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Makes the story at least VISIBLE without forcing it open, creating the entry when the id
        /// is unknown.
        /// </summary>
        public void VisibleStory(int id)
        {
            if (_dictionaryDetail.ContainsKey(id))
            {
                StoryDetailData data = _dictionaryDetail[id];
                data.VisibleStatus();
            }
            else
            {
                AddStoryDetailData(id, (int)StoryDefine.STATUS.VISIBLE);
            }
        }

        /// <summary>
        /// アイドル追加時に最初のメモリアルストーリーを開放
        /// </summary>
        public void AddFirstMemorialStory(int charaId)
        {
            // Opens the character's first memorial story, found by
            // masterStoryDetail.GetFirstMemorialStory, through OpenStory, so the usual predecessor
            // and condition checks apply.
            MasterStoryDetail detailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
            int id = detailData.GetFirstMemorialStory(charaId);
            OpenStory(id);
        }

        /// <summary>
        /// おまけストーリーの開放状態情報を追加（endDateを過ぎているものは除く）
        /// </summary>
        public void AddExtraStory()
        {
            // Offers every EXTRA master story to OpenStory in ascending id order, skipping those
            // whose non-empty endDate lies before the server time.
            MasterStoryDetail detailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
            List<MasterStoryDetail.StoryDetail> list = detailData.GetListWithStoryDetailTypeOrderByIdAsc((int)MasterStoryDetail.DETAIL_TYPE.EXTRA);

            // endDate過ぎているものは開放しない
            var currentStamp = TimeUtil.GetServerTimeStamp();

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].endDate != string.Empty)
                {
                    var endStamp = TimeUtil.ConvertJstTimeStringToUtc(list[i].endDate);

                    // A story whose end stamp equals the current stamp is still offered, and an
                    // empty endDate means no end.
                    if (currentStamp > endStamp)
                        continue;
                }

                OpenStory((int)list[i].id);
            }
        }

        public void AddNewStoryList(int id)
        {
            // Adds the id only if it is not already marked, so each story appears at most once in
            // the NEW list.
            if (!_newStoryList.Contains(id))
            {
                _newStoryList.Add(id);
            }
        }

        //--------------------------------

        // EventIDからEvent Category IDを取得
        public ObscuredInt GetEventStoryCategoryID(int eventID)
        {
            // Returns -1 for an event with no recorded category; AddEventStoryDictionary makes the
            // links and keeps the first category seen.
            if (!_eventStoryCategoryIdDictionary.ContainsKey(eventID))
                return -1;

            return _eventStoryCategoryIdDictionary[eventID];
        }
        // Event Category IDからEventIDを取得
        public ObscuredInt GetEventIdForCategoryId(int categoryId)
        {
            // Returns -1 for a category with no recorded event.
            if (!_eventIdStoryCategoryDictionary.ContainsKey(categoryId))
                return -1;

            return _eventIdStoryCategoryDictionary[categoryId];
        }

        // イベントの前日譚ストーリーが完了しているか
        public bool IsEventPrologueFinish(int eventId, bool checkOpen = false)
        {
            // Finds the first story of the event's category, in dispOrder and regardless of
            // status, whose type-specific record is a PROLOGUE. It reports whether that story is
            // FINISH, or with checkOpen whether it compares at or above OPEN. It returns false
            // when the category is unknown, holds no prologue, or the event type is not ATAPON,
            // MEDLEY or TOUR.
            int categoryId = GetEventStoryCategoryID(eventId);

            // checkNone false keeps closed stories, so a prologue still at NONE is found and
            // answers false rather than being skipped.
            var detailDataList = GetReleasedEventStoryDataList(categoryId, false);
            if (detailDataList != null)
            {
                for (int i = 0, count = detailDataList.Count; i < count; i++)
                {
                    int detailId = detailDataList[i].id;
                    // The event master is looked up for each story, and its type chooses which
                    // detail table is consulted; ATAPON and MEDLEY use the indexer, so every story
                    // in the category must exist there.
                    MasterEventData.EventData eventData = SingletonMonoBehaviour<MasterDataManager>.instance.masterEventData.Get(eventId);

                    switch (eventData.type)
                    {
                        case MasterEventData.EventType.ATAPON:
                            {
                                MasterAtaponStoryDetail.AtaponStoryDetail detailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponStoryDetail.dictionary[detailId];

                                switch (detailData.type)
                                {
                                    case MasterAtaponStoryDetail.EventStoryType.PROLOGUE:
                                        {
                                            var status = detailDataList[i].status;
                                            bool result = status == StoryDefine.STATUS.FINISH;
                                            if (checkOpen)
                                            {
                                                result = status >= StoryDefine.STATUS.OPEN;
                                            }
                                            return result;
                                        }
                                }
                                break;
                            }
                        case MasterEventData.EventType.MEDLEY:
                            {
                                MasterMedleyStoryDetail.MedleyStoryDetail detailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyStoryDetail.dictionary[detailId];

                                switch (detailData.type)
                                {
                                    case MasterMedleyStoryDetail.EventStoryType.PROLOGUE:
                                        {
                                            var status = detailDataList[i].status;

                                            bool result = status == StoryDefine.STATUS.FINISH;
                                            if (checkOpen)
                                            {
                                                result = status >= StoryDefine.STATUS.OPEN;
                                            }
                                            return result;
                                        }
                                }
                                break;
                            }
                        case MasterEventData.EventType.TOUR:
                            {
                                // TOUR uses Get and skips stories missing from the table instead
                                // of throwing.
                                MasterTourStoryDetail.TourStoryDetail detailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourStoryDetail.Get(detailId);

                                if (detailData != null)
                                {
                                    switch (detailData.type)
                                    {
                                        case MasterTourStoryDetail.EventStoryType.PROLOGUE:
                                            {
                                                var status = detailDataList[i].status;
                                                bool result = status == StoryDefine.STATUS.FINISH;
                                                if (checkOpen)
                                                {
                                                    result = status >= StoryDefine.STATUS.OPEN;
                                                }
                                                return result;
                                            }
                                    }
                                }

                                break;
                            }
                    }
                }
            }
            return false;
        }

        // おまけストーリー削除
        public void DeleteExtraStory(int id)
        {
            // Removes an extra story from the flat list, from every category list and from
            // dictionaryDetail. Any category whose list is empty afterwards is dropped from
            // releasedExtraCategoryIdList, while its empty list stays in _extraStoryIdDictionary.
            if (_extraStoryIdList.Contains(id))
            {
                _extraStoryIdList.Remove(id);
            }

            foreach (var categoryIdList in _extraStoryIdDictionary)
            {
                categoryIdList.Value.Remove(id);
                if (categoryIdList.Value.Count == 0)
                {
                    _releasedExtraCategoryIdList.Remove(categoryIdList.Key);
                }
            }

            if (_dictionaryDetail.ContainsKey(id))
            {
                _dictionaryDetail.Remove(id);
            }
        }

        /// <summary>
        /// Records an event id once; repeated calls add nothing.
        /// </summary>
        public void AddItemOpenPrologueEventId(int eventId)
        {
            if (_itemOpenPrologueEventIdList.Contains(eventId))
            {
                return;
            }
            _itemOpenPrologueEventIdList.Add(eventId);
        }

        /// <summary>
        /// ストーリー詳細種別 (StoryDefine.DETAIL_TYPE)
        /// </summary>
        public enum STORY_STORY_DETAIL_TYPE
        {
            EVENT_MAIN = 11,	// StoryDefine.DETAIL_TYPE.ATAPON
            EVENT_EXTRA = 12,	// MEDLEY
            EVENT_SHORT = 13,	// TOUR
        }

        /// <summary>
        /// ストーリーの状態 (StoryDefine.STATUS)
        /// </summary>
        public enum eStoryState
        {
            /// <summary>
            /// Only the values 0, 2 and 3 are named here; no member has the value 1.
            /// </summary>
            StoryInitial = 0,	// StoryDefine.STATUS.NONE
            StoryAdopted = 2,	// OPEN
            StoryCompleted = 3,	// FINISH
        }
    }
}
