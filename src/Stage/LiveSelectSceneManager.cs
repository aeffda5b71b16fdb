/*
 * Runs the live-select scene by keeping one view prefab at a time under _viewAddObject, setting
 * the header and title bar for each view, and deciding footer and title-bar state when a view
 * ends. CreateStartView builds the first view and sets _isFirst, so LoadData does nothing and the
 * next PreparedSceneStart only clears that flag. ChangeView records the new id, blocks further
 * changes and asks the current view to end. EndView then either rebuilds a view for _currentViewId
 * or, once PrepareEndView has set _sceneOutFlag, restores event temp data and leaves the scene,
 * waiting on song playback first. Shared state lives in the TempData.liveTemp and SceneManager
 * singletons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    public class LiveSelectSceneManager : SingletonMonoBehaviour<LiveSelectSceneManager>
    {
        //----------------------------------------------------------
        // define
        //----------------------------------------------------------
        //! リズムシャトルタイトルのマスター文字列のインデックス
        private const int MASTER_STRING_INDEX_TITLE = 131;

        //! リズムシャトル説明文のマスター文字列のインデックス
        private const int MASTER_STRING_INDEX_EXPLAIN = 175;

        //! パーティー選択画面のタイトル文字列のインデックス
        private const int INDEX_STR_TOUR_PARTY_SELECT_TITLE = 14;

        //! パーティー選択画面の説明文のマスター文字列のインデックス
        private const int INDEX_STR_TOUR_PARTY_SELECT_EXPLAIN = 135;

        //! ビューのID定義
        public enum eViewId
        {
            /// <summary>
            /// None is the starting value of _currentViewId and _preViewId before any view is set.
            /// </summary>
            None = 0,               //! 未指定
            Live_Select,            //! ライブ選曲
            Live_Select_Guest_Select,       //! 助っ人選択
            Live_Select_Party_Select,       //! パーティー選択
            Live_Select_Medley,             //! メドレー選曲画面
            Live_Select_Member_Edit,        //! メンバー編成画面
            Tour_Live_Select,               //! ツアー選曲画面,
            Tour_Live_Party_Select,         // ツアーパーティ選択
            /// <summary>
            /// View_Empty has the same value 0 as None, so the two compare equal; neither has an
            /// entry in SCENE_PREFAB_DATA, so neither can be passed to CreateStartView.
            /// </summary>
            View_Empty = None,
        }

        //! イベント状態定義
        public enum eEventStatus
        {
            /// <summary>
            /// None also means "not worked out yet": GetEventStatus recomputes whenever it sees
            /// None and caches anything else.
            /// </summary>
            None = 0,
            Normal,                 //! 通常ライブ
            Atapon,                 //! 当たる！たえたん計画
            Caravan,                //! 東京キャラバン
            Medley,                 //! メドレー
            Party,                  //! パーティー
            Tour,                   //! ツアー
        }

        //! シーン内ビュープレハブデータ
        public static readonly Dictionary<eViewId, string> SCENE_PREFAB_DATA = new Dictionary<eViewId, string>()
        {
            {eViewId.Live_Select,                "Prefabs/View/LiveSelect/LiveSelectPanel"},
            {eViewId.Live_Select_Guest_Select,   "Prefabs/View/LiveSelect/LiveSelectGuestSelectPanel"},
            {eViewId.Live_Select_Party_Select,   "Prefabs/View/LiveSelect/LiveSelectPartySelectPanel"},
            {eViewId.Live_Select_Medley,         "Prefabs/View/LiveSelect/LiveSelectMedleyPanel"},
            {eViewId.Live_Select_Member_Edit,    "Prefabs/View/LiveSelect/LiveSelectMemberEditSelect"},
            {eViewId.Tour_Live_Select,    　　     "Prefabs/View/Event/Tour/TourLiveSelectPanel"},
            {eViewId.Tour_Live_Party_Select,     "Prefabs/View/Event/Tour/TourLiveSelectPartyPanel"},
        };

        //----------------------------------------------------------
        // member
        //----------------------------------------------------------
        private bool _isFirst = false;
        /// <summary>
        /// Chooses the EndView branch: true after PrepareEndView means leave the scene, false means
        /// rebuild the view for _currentViewId. ChangeView and CreateStartView clear it.
        /// </summary>
        private bool _sceneOutFlag = false;
        /// <summary>
        /// ChangeView sets this false and ignores calls while it stays false; FinishSceneInAnime
        /// and CreateStartView set it back to true.
        /// </summary>
        private bool _isEnableChangeView = true;    //! ビューのチェンジ許可フラグ

        /// <summary>
        /// Only stored by SetBaseObject and handed back by GetBaseObject; nothing else here reads
        /// it.
        /// </summary>
        private GameObject _baseObject = null;
        /// <summary>
        /// The one active view; CreateStartView and the rebuild branch of EndView replace it, and
        /// most public methods forward to it, so they need CreateStartView to have run first.
        /// </summary>
        private LiveSelectViewBase _viewBase = null;
        [SerializeField]
        private GameObject _viewAddObject = null;

        private Dictionary<int, int> _unitEditDictionary = new Dictionary<int, int>();

        /// <summary>
        /// Updated only in SetViewWithHeader, so it already holds the target id while the outgoing
        /// view is still ending.
        /// </summary>
        private eViewId _currentViewId = eViewId.None;
        /// <summary>
        /// Holds the id that was current when ChangeView ran; EndView reads it to tell a return
        /// from the member edit or live select view.
        /// </summary>
        private eViewId _preViewId = eViewId.None;

        private eEventStatus _eventStatus = eEventStatus.None;

        /// <summary>
        /// A copy of liveTemp._isRehearsal taken by CreateStartView and ChangeView; EndView uses
        /// this copy, not the current TempData value.
        /// </summary>
        private bool _isRehearsal = false;

        //=========================================================
        // get,set
        //=========================================================
        public bool isEnableChangeView
        {
            get { return _isEnableChangeView; }
        }

        public Dictionary<int, int> unitEditDictionary
        {
            get { return _unitEditDictionary; }
        }

        //----------------------------------------------------------
        // functions
        //----------------------------------------------------------
        public void CreateStartView(eViewId viewId)
        {
            // シーンの初期化
            _isFirst = true;
            // The first view may change view at once; no scene-in animation has to finish first.
            _isEnableChangeView = true;
            _sceneOutFlag = false;
            _isRehearsal = SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal;

            // ビューを生成
            GameObject viewObject = NGUITools.AddChild(_viewAddObject, Resources.Load(SCENE_PREFAB_DATA[viewId])as GameObject);
            // The lookup on the line above throws KeyNotFoundException for any id missing from
            // SCENE_PREFAB_DATA, and the loaded prefab must carry a LiveSelectViewBase or
            // _viewBase ends up null.
            _viewBase = viewObject.GetComponent<LiveSelectViewBase>();

            // Uses the incoming view id, which the tour rule in CheckResetPlayMode needs to spot
            // the party select view after a live.
            CheckResetPlayMode(viewId);

            SetViewWithHeader(viewId);
            // SetViewWithHeader does not touch _preViewId, so it is cleared here to keep EndView
            // from reading an id left from an earlier visit.
            _preViewId = eViewId.None;

            // リソースのロード開始
            _viewBase.AddLoadResource();
        }

        /// <summary>
        /// Clears the cache so the next GetEventStatus call scans the open events again.
        /// </summary>
        public void ResetEventStatus()
        {
            _eventStatus = eEventStatus.None;
        }

        /// <summary>
        /// ビューの変更
        /// </summary>
        /// <param name="viewId"></param>
        public void ChangeView(eViewId viewId)
        {
            // 現在のビューと変更先が同じなら処理しない
            if (_currentViewId == viewId || !_isEnableChangeView)
            {
                return;
            }

            // Order matters: _preViewId must capture the old id before SetViewWithHeader
            // overwrites _currentViewId below.
            _preViewId = _currentViewId;
            _isFirst = false;
            _sceneOutFlag = false;
            // Blocks further ChangeView calls until FinishSceneInAnime runs, so a second tap
            // during the transition is ignored.
            _isEnableChangeView = false;
            _isRehearsal = SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal;

            //シーンの初期化
            SetViewWithHeader(viewId);
            // _currentViewId already names the target, but _viewBase is still the old view; it is
            // told to end, and EndView later builds the new prefab from _currentViewId.
            _viewBase.PrepareEndView();
            // The footer stays off during the switch; PreparedSceneStart, FinishSceneInAnime or
            // EndView turn it back on.
            SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(false);
        }

        /// <summary>
        /// 現在のビューIDを返す
        /// </summary>
        public eViewId GetCurrentViewId()
        {
            return _currentViewId;
        }

        /// <summary>
        /// 前のビューIDを返す
        /// </summary>
        public eViewId GetPreViewId()
        {
            return _preViewId;
        }

        public void LoadData()
        {
            // The first view starts its own load through AddLoadResource in CreateStartView, so
            // this call is skipped for it.
            if (_isFirst)
            {
                return;
            }

            // Loading runs as a chain: the download manager calls FinishLoadData, which starts the
            // emblem load, which then calls FinishLoad on the view.
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData(FinishLoadData, false);
        }

        /// <summary>
        /// ローカルDLデータ、エンブレムDLデータのロード終了
        /// </summary>
        public void FinishLoadData()
        {
            //! エンブレムデータのロードを開始
            SingletonMonoBehaviour<EmblemDownloadManager>.instance.StartLoad(()=> {
                // The lambda reads _viewBase when it runs, not when it was made, so a view swapped
                // in meanwhile is the one that gets FinishLoad.
                _viewBase.FinishLoad();
            });
        }

        public void PreparedSceneStart()
        {
            if (_isFirst)
            {
                // The first call after CreateStartView only clears the flag; the view start
                // process and footer run from the second call on.
                _isFirst = false;
                return;
            }

            _viewBase.StartViewProcess();
            SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(true);
        }

        public void FinishSceneInAnime()
        {
            // Ends the block set by ChangeView, so after the new view's entry animation the next
            // view change is accepted.
            _isEnableChangeView = true;
            SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled(true);
        }

        public void PrepareEndView()
        {
            // Marks the coming EndView call as leaving the whole scene instead of swapping views.
            _sceneOutFlag = true;
            _viewBase.PrepareEndView();
        }

        public void EndView()
        {
            // Only the first matching branch of the chain below sets footer or title-bar state;
            // the event data restore and song check that follow run whatever branch matched.
            if (_sceneOutFlag)
            {
                TempData.LiveTempData liveTempDate = SingletonMonoBehaviour<TempData>.instance.liveTemp;

                // A scene view of Medley_Live_Select turns the footer mask off and both title bar
                // buttons on, before any view id is checked.
                if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Medley_Live_Select)
                {
                    /*****メドレー開始時のシーン切り替え*****/
                    SingletonMonoBehaviour<SceneManager>.instance.SetFooterMask(false);
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarButtonEnable(true ,true);
                }
                else if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Live_Select_Member_Edit)
                {
                    /*****パーティ選択をしたとき*****/
                    if(liveTempDate._playMode == TempData.LiveTempData.eLivePlayMode.medley && !_isRehearsal)
                    {
                        SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarButtonEnable(false, true);
                    }
                    else
                    {
                       SingletonMonoBehaviour<SceneManager>.instance.SetFooterAllEnable();
                    }
                }
                else if (_preViewId == eViewId.Live_Select_Member_Edit || _currentViewId == eViewId.Live_Select_Member_Edit)
                {
                    /*****パーティ選択画面に戻るとき*****/
                    if (liveTempDate._playMode != TempData.LiveTempData.eLivePlayMode.medley
                        || _isRehearsal)
                    {
                        SingletonMonoBehaviour<SceneManager>.instance.SetFooterAllEnable();
                    }
                }
                else if ((SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.Tour_Live_Detail)
                         && (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour))
                {
                    /*****ツアー詳細へ遷移しない時(ツアー内から抜けるとき)*****/
                    SingletonMonoBehaviour<SceneManager>.instance.SetFooterAllEnable();
                }
                else if (_preViewId == eViewId.Live_Select || _currentViewId == eViewId.Live_Select)
                {
                    /*****ライブ選曲画面へ操作*****/
                    if (liveTempDate._playMode != TempData.LiveTempData.eLivePlayMode.tour)
                    {
                        SingletonMonoBehaviour<SceneManager>.instance.SetFooterAllEnable();
                    }
                }

                // Runs only when the next scene view is neither Live_Single nor SoundGapTest and
                // liveTemp says the player should return to an event view.
                if ((SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.Live_Single &&
                     SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.SoundGapTest) && liveTempDate.isReturnEventView())
                {
                    /*****イベント内で遷移先がライブでないとき*****/
                    if (liveTempDate._returnView == StageSceneDefine.eViewId.Medley_Top ||
                                            liveTempDate._returnView == StageSceneDefine.eViewId.Tour_Top)
                    {
                        /*****イベント画面に戻れるイベントの時*****/
                        //前回のイベント選曲情報でEventLiveTempの情報を上書き
                        liveTempDate._playMode = liveTempDate._preSelectPlayMode;
                        liveTempDate._liveId = liveTempDate._preSelectLiveId;
                        liveTempDate._liveDetailId = liveTempDate._preSelectLiveDetailId;

                        liveTempDate._preSelectPlayMode = TempData.LiveTempData.eLivePlayMode.normal;
                        liveTempDate._preSelectLiveId = 0;
                        liveTempDate._preSelectLiveDetailId = 0;
                    }

                    //! 各イベント用データのクリア
                    liveTempDate.EventReturnDataClear();
                }

                // StartCoroutine is given the method name as a string, so renaming
                // SceneChangeAfterStopSong stops the coroutine from being found; the return keeps
                // PreparedEnd from running twice.
                if (SingletonMonoBehaviour<AudioManager>.instance.IsPlayingSong())
                {
                    StartCoroutine("SceneChangeAfterStopSong");
                    return;
                }

                PreparedEnd();
            }
            else
            {
                // Swapping views away from member edit turns the footer on, except while the scene
                // view is Medley_Live_Select or the target is a tour view.
                if (_preViewId == eViewId.Live_Select_Member_Edit
                    && SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() != StageSceneDefine.eViewId.Medley_Live_Select
                    && _currentViewId != eViewId.Tour_Live_Party_Select && _currentViewId != eViewId.Tour_Live_Select)
                {
                    SingletonMonoBehaviour<SceneManager>.instance.SetFooterAllEnable();
                }

                if (_viewBase != null)
                {
                    // Destroy takes effect at the end of the frame, so the old view object still
                    // exists for the rest of this frame.
                    Destroy(_viewBase.gameObject);
                }

                GameObject viewObject = Instantiate(Resources.Load(SCENE_PREFAB_DATA[_currentViewId])) as GameObject;
                // Parenting, then resetting the local scale to one, puts the new view under
                // _viewAddObject at unit scale, the same place CreateStartView puts the first
                // view.
                viewObject.transform.parent = _viewAddObject.transform;
                viewObject.transform.localScale = Vector3.one;
                _viewBase = viewObject.GetComponent<LiveSelectViewBase>();
                // Each rebuilt view starts its own resource load, which leads through LoadData and
                // FinishLoadData to FinishLoad.
                _viewBase.AddLoadResource();
            }
        }

        /// <summary>
        /// ライブ選択のベースオブジェクトをセットする
        /// </summary>
        /// <param name="baseObject"></param>
        public void SetBaseObject(GameObject baseObject)
        {
            _baseObject = baseObject;
        }

        /// <summary>
        /// ライブ選択のベースオブジェクトを返す
        /// </summary>
        /// <returns></returns>
        public GameObject GetBaseObject()
        {
            // Returns the stored object, or null when SetBaseObject has not been called or the
            // object has been destroyed.
            if (_baseObject != null)
            {
                return _baseObject;
            }

            return null;
        }

        /// <summary>
        /// イベントステータスを返す
        /// </summary>
        /// <returns></returns>
        public eEventStatus GetEventStatus()
        {
            // A cached value other than None is returned without rescanning; ResetEventStatus or a
            // medley view change the cache.
            if (_eventStatus != eEventStatus.None)
            {
                return _eventStatus;
            }

            // Normal is the result when the list is null, empty or holds no playable event of a
            // known type.
            _eventStatus = eEventStatus.Normal;
            
            List<WorkEventData.OpenEventInfo> eventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();
            if (eventList != null)
            {
                for (int i = 0; i < eventList.Count; i++)
                {
                    // Every playable event is checked and each known type overwrites the last, so
                    // the last one in list order wins: a playable medley then a playable tour
                    // gives Tour.
                    if (eventList[i].GetIsPlayable())
                    {
                        switch(eventList[i].eventType)
                        {
                            case GameDefine.EventType.ATAPON:
                                _eventStatus = eEventStatus.Atapon;
                                break;
                            
                            case GameDefine.EventType.CARAVAN:
                                _eventStatus = eEventStatus.Caravan;
                                break;

                            case GameDefine.EventType.MEDLEY:
                                _eventStatus = eEventStatus.Medley;
                                break;

                            case GameDefine.EventType.PARTY:
                                _eventStatus = eEventStatus.Party;
                                break;

                            case GameDefine.EventType.TOUR:
                                _eventStatus = eEventStatus.Tour;
                                break;

                            default:break;
                        }
                    }
                }
            }

            return _eventStatus;
        }

        /// <summary>
        /// ロードデータを追加する
        /// </summary>
        /// <param name="dataName"></param>
        public void AddLoadData(string dataName, bool isForceAdd=false)
        {
            // Forwards to the download manager's queue; the queued data loads during the next
            // LoadData call.
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData(dataName, isForceAdd);
        }

        /// <summary>
        /// ロードデータを追加する(テクスチャ生成が必要なデータ用)
        /// </summary>
        public void AddLoadDataWithCreateTexture(LiveSelectDownloadManager.eTextureType textureType, int id)
        {
            // Queues one id of a given texture type; the download manager also builds the texture
            // for it.
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadDataWithTextureCreate(textureType, id);
        }

        /// <summary>
        /// ロードデータをリストで追加する
        /// </summary>
        /// <param name="dataList"></param>
        public void AddLoadDataList(List<string> dataList)
        {
            // Queues every name in the list in a single call.
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadDataList(dataList);
        }

        /// <summary>
        /// ロードデータをリストで追加する(テクスチャ生成が必要なデータ用)
        /// </summary>
        /// <param name="idList"></param>
        public void AddLoadDataListWithCreateTexture(LiveSelectDownloadManager.eTextureType textureType, List<int> idList)
        {
            // Queues each id of the list under a single texture type.
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadDataListWithTextureCreate(textureType, idList);
        }

        /// <summary>
        /// 端末のバックキー押下時の処理
        /// </summary>
        public void OnPushOsBackKey()
        {
            // Forwards to the active view, which needs CreateStartView to have run first.
            _viewBase.OnPushOsBackKey();
        }

        /// <summary>
        /// 戻るボタン押下時の処理
        /// </summary>
        public void OnClickBackButton()
        {
            // Forwards the title bar back button to the active view.
            _viewBase.OnClickBackButton();
        }

        /// <summary>
        /// 終了準備
        /// </summary>
        private void PreparedEnd()
        {
            // SoundDataの開放
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.RemoveAsset();

            // 試聴曲の停止
            SingletonMonoBehaviour<AudioManager>.instance.StopSong();

            // シーン終了
            SingletonMonoBehaviour<SceneManager>.instance.EndView();
        }

        /// <summary>
        /// 曲再生停止後のシーンチェンジ
        /// </summary>
        /// <returns></returns>
        private IEnumerator SceneChangeAfterStopSong()
        {
            // Polls once per frame and calls PreparedEnd as soon as IsSongStatusPlaying returns
            // true.
            while (!SingletonMonoBehaviour<AudioManager>.instance.IsSongStatusPlaying())
            {
                yield return null;
            }

            PreparedEnd();
        }

        private void CheckResetPlayMode(eViewId createViewId)
        {
            //=============================
            //選択済みフラグのリセットを挿入
            //=============================
            TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // Only tour mode has a rule here; any other play mode leaves liveTemp as it is.
            SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;

            switch (liveTemp._playMode)
            {
                case TempData.LiveTempData.eLivePlayMode.tour:
                    //! ツアー詳細以外の画面から来たときは、ライブ開始前(ライブ準備状態)の状態にしておく
                    {
                        // The previous scene view sets whether the tour state is kept.
                        StageSceneDefine.eViewId prevViewId = sceneManager.GetPrevViewId();
                        // Tour state is kept when coming back from Tour_Live_Detail or
                        // SoundGapTest, from Live_Single into party select, or from Tour_Top in a
                        // rehearsal; any other entry falls back to normal mode.
                        if ((prevViewId == StageSceneDefine.eViewId.Tour_Live_Detail) ||
                            (prevViewId == StageSceneDefine.eViewId.SoundGapTest) ||
                            ((prevViewId == StageSceneDefine.eViewId.Live_Single) && (createViewId == eViewId.Live_Select_Party_Select)) ||
                            ((prevViewId == StageSceneDefine.eViewId.Tour_Top) && (liveTemp._isRehearsal == true)))
                        {
                            //! 処理しない
                        }
                        else
                        {
                            //! 演出が鳴っている状態のままになるため、ノーマルにしておく
                            liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.normal;
                        }
                    }
                    break;

                default: break;
            }
        }

        private void SetViewWithHeader(eViewId view)
        {
            // The id is stored before the switch, so it is already current when ChangeView calls
            // PrepareEndView on the old view.
            _currentViewId = view;
            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

            switch (_currentViewId)
            {
                //! ライブを選択する画面
                case eViewId.Live_Select:
                    SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive(true);
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarActive(false);
                    break;

                case eViewId.Live_Select_Medley:
                    // The medley view sets the cached event status directly, so GetEventStatus
                    // returns Medley without scanning events.
                    _eventStatus = eEventStatus.Medley;
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarActive(false);
                    break;

                case eViewId.Live_Select_Member_Edit:
                    SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive(false);
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarButtonEnable(true, true);

                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarActive(true);
                    break;

                case eViewId.Tour_Live_Select:
                    SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive(false);
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarActive(true);

                    // Both tour views fill the title bar from the EventTour category of the master
                    // strings and use the short bar length.
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_TITLE));
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplainWithOutline(masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_INDEX_EXPLAIN));
                    SingletonMonoBehaviour<SceneManager>.instance.SetLengthType(TitleBar.eLengthType.Short);

                    break;

                case eViewId.Tour_Live_Party_Select:
                    SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive(false);
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarActive(true);

                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_TOUR_PARTY_SELECT_TITLE));
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplainWithOutline(masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_TOUR_PARTY_SELECT_EXPLAIN));
                    SingletonMonoBehaviour<SceneManager>.instance.SetLengthType(TitleBar.eLengthType.Short);

                    break;
                // Guest select, party select and any id without its own case hide the header and
                // show the title bar with their current text.
                default:
                    SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive(false);
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarActive(true);
                    break;
            }
        }
    }
}
